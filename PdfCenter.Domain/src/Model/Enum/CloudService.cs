/*
 * Three cloud service choices; None is 0 and so the default value.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum CloudService
{
  None,
  PaperlessStarDiagnosisUsa,
  DocumentArchiveService
}
