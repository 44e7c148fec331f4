/*
 * Failure event data adding an UploadErrorType and an optional HTTP status code to the base Id and
 * incidents.
 */
namespace PdfCenter.Domain.Queue;

using System.Collections.Generic;
using System.Net;

using PdfCenter.Domain.Model;

public class UploadFailedEventArgs : DequeueOperationFailedEventArgs
{
    public UploadFailedEventArgs(int id, List<IncidentModel> incidents, UploadErrorType uploadError)
        : base(id, incidents)
    {
        this.UploadError = uploadError;
    }

    public UploadFailedEventArgs(int id, List<IncidentModel> incidents, UploadErrorType uploadError, HttpStatusCode? statusCode)
        : base(id, incidents)
    {
        this.UploadError = uploadError;
        this.StatusCode  = statusCode;
    }

    /// <summary>
    /// The first constructor leaves this null; unlike the other properties it has a public setter,
    /// so it can be set after construction.
    /// </summary>
    public HttpStatusCode? StatusCode { get; set; }

    public UploadErrorType UploadError { get; }
}
