/*
 * Event data for an updated record: its Id plus an optional WithNotesException flag and incident
 * list, defaulting to false and null, both stored unchanged.
 */
namespace PdfCenter.Domain.Queue;

using System;
using System.Collections.Generic;

using Model;

public class DiagnosisFileUpdatedEventArgs : EventArgs
{
    public DiagnosisFileUpdatedEventArgs(int id, bool withNotesException = false, List<IncidentModel> incidents = null)
    {
        this.Id = id;
        this.WithNotesException = withNotesException;
        this.Incidents = incidents;
    }

    public int Id { get; }

    public bool WithNotesException { get; }

    public List<IncidentModel> Incidents { get; }
}
