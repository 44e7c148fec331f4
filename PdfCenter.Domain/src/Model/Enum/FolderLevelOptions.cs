/*
 * Choices for each folder level; UserSettingsModel checks for VehicleId, OrderNumber and their
 * AsPart forms.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum FolderLevelOptions
{
  Nothing,
  Date,
  VehicleId,
  OrderNumber,
  VehicleIdAsPart,
  OrderNumberAsPart
}
