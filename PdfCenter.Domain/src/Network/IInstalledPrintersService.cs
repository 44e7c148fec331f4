/*
 * Exposes valid and invalid printer setting events, a flag for a missing default printer, and the
 * list of installed printer names.
 */
using System;
using System.Collections.Generic;

namespace PdfCenter.Domain.Network;

public interface IInstalledPrintersService
{
  event Action PrinterSettingInvalidEvent;
  event Action PrinterSettingValidEvent;

  bool DefaultPaperPrinterIsMissing { get; }

  List<string> InstalledPrinters { get; }
}
