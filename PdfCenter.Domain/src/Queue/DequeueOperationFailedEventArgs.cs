/*
 * Event data pairing a record Id with its incident list; the list is stored as given, so it may be
 * null.
 */
namespace PdfCenter.Domain.Queue;

using System;
using System.Collections.Generic;

using PdfCenter.Domain.Model;

public class DequeueOperationFailedEventArgs : EventArgs
{
    public DequeueOperationFailedEventArgs(int id, List<IncidentModel> incidents)
    {
        this.Id = id;
        this.Incidents = incidents;
    }

    public int Id { get; }

    public List<IncidentModel> Incidents { get; }
}
