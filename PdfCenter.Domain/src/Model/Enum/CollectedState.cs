/*
 * Three-state value where Unknown, as 0, is the default.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum CollectedState
{
  Unknown,
  Collected,
  NotCollected
}
