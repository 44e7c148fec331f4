/*
 * Exposes two parameterless events for a valid or an invalid PDF output path setting.
 */
using System;

namespace PdfCenter.Domain.Network;

public interface IPDFOutputPathStatusService
{
  event Action PdfOutputPathSettingInvalidEvent;

  event Action PdfOutputPathSettingValidEvent;
}
