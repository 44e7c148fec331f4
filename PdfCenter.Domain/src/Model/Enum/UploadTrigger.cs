/*
 * Explicit values start at 1, so default(UploadTrigger) is 0, which matches no member.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum UploadTrigger
{
  Manual = 1,
  Automatic = 2
}
