namespace PdfCenter.Domain.Model;

using System;
using System.Globalization;

using PdfCenter.Domain.Model.Enum;

public class IncidentModel
{
    public IncidentModel(DateTime occurredAt, string failureMessage, FailedOperationType failedOperationType, int id = 0)
    {
        this.Id = id;
        this.OccurredAt = occurredAt;
        this.FailureMessage = failureMessage ?? "Cause unknown";
        this.FailedOperationType = failedOperationType;
    }

    /// <summary>
    ///     Gets a display string for the failure message, combined with the formatted time.
    /// </summary>
    public string DisplayIncident => $"{this.OccurredAt}: {this.FailureMessage}";

    /// <summary>
    ///     Gets the invariant culture formatted string of the occurred time as needed for using this object in any client.
    /// </summary>
    public string DisplayOccurredAd => this.OccurredAt.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    ///     Gets a value representing the failed operationtype.
    /// </summary>
    public FailedOperationType FailedOperationType { get; }

    /// <summary>
    ///     Gets a message containing the exception text.
    /// </summary>
    public string FailureMessage { get; }

    /// <summary>
    ///     Gets a number representing the incident.
    /// </summary>
    public int Id { get; }

    /// <summary>
    ///     Gets the time when the incident occurred.
    /// </summary>
    public DateTime OccurredAt { get; }
}
