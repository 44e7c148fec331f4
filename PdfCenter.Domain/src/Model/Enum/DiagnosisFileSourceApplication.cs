/*
 * Source application choices, with Unknown as 0 and the default value.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum DiagnosisFileSourceApplication
{
  Unknown,
  DAS,
  HUNTER,
  GARRITEC
}
