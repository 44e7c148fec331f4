/*
 * Exposes a document path, a file name filter and a watcher path.
 */
namespace PdfCenter.Domain.FileSystem;

public interface INovaPrinterReinstallationMessageHandlerSettings
{
  string DefaultToolTipToolDocumentPath { get; }
  string FileNameFilter { get; }
  string FileWatcherPath { get; }
}
