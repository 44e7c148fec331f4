/*
 * Twelve diagnosis file kinds; Unknown is 0 and the default, and the others follow declaration
 * order.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum DiagnosisFileType
{
  Unknown,
  Protocol,
  EntirePage,
  Screenshot,
  InitialQuickTest,
  InitialQuickTestWithFaultData,
  FinalQuickTest,
  FinalQuickTestWithFaultData,
  Picture,
  SessionProtocol,
  AfterSalesTrace,
  ContextForSupport
}
