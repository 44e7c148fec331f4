/*
 * Seven save states; Unknown comes first, so it is 0 and the default.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum SaveState
{
  Unknown,
  New,
  Queued,
  Saving,
  Saved,
  Failed,
  UserActionRequired
}
