/*
 * Four operation kinds; General, as 0, is the default.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum FailedOperationType
{
  General,
  Saving,
  Printing,
  Uploading
}
