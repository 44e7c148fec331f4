/*
 * Four naming schemes; UserSettingsModel treats OrderNumberAsPrefix and OrderNumberAsPostfix as
 * carrying the order number.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum FileNameStructure
{
  OriginalNameOnly,
  OrderNumberAsPrefix,
  OrderNumberAsPostfix,
  Freestyle
}
