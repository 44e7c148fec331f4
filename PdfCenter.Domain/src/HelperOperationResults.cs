/*
 * Four-value outcome enum; Success is first, so it is 0 and the default value.
 */
namespace PdfCenter.Domain;

public enum HelperOperationResults
{
  Success,
  SpecialCharsReplaced,
  None,
  Cancel
}
