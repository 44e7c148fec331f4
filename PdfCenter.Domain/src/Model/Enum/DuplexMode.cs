/*
 * Duplex choices; None is 0, and UserSettingsModel sets None when duplex is turned off.
 */
namespace PdfCenter.Domain.Model.Enum;

public enum DuplexMode
{
  None,
  Horizontal,
  Vertical
}
