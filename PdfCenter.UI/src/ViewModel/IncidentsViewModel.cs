/*
 * Wraps a list of incidents for display. The list is held by reference and not copied, so later
 * changes to it show through IncidentList.
 */
using System.Collections.Generic;
using PdfCenter.Domain.Model;

namespace PdfCenter.UI.ViewModel
{
    public class IncidentsViewModel
    {
        private List<IncidentModel> _incidents;

        public IncidentsViewModel(List<IncidentModel> incidents)
        {
            _incidents = incidents; 
        }

        public List<IncidentModel> IncidentList => _incidents;
    }
}
