/*
 * Four print states; New is 0 and the default value.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum PrintState
{
  New, Printing, Printed, Failed
}
