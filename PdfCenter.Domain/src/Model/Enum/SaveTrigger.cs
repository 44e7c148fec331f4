/*
 * Three trigger kinds; Unknown is 0 and the default.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum SaveTrigger
{
  Unknown,
  Manual,
  Automatic
}
