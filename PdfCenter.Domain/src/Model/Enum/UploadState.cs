/*
 * Nine upload states; Unknown is 0 and the default value.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum UploadState
{
  Unknown, New, Queued, Uploading, Uploaded, Failed, UserActionRequired, Unauthorized, WaitForRetry
}
