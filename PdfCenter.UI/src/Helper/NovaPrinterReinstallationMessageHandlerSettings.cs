using System.Diagnostics.CodeAnalysis;
using PdfCenter.Domain.FileSystem;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Settings for use on handling reinstallation messages.
    /// </summary>
    /// <seealso cref="PdfCenter.Domain.FileSystem.INovaPrinterReinstallationMessageHandlerSettings" />
    [ExcludeFromCodeCoverage]
    public class NovaPrinterReinstallationMessageHandlerSettings : INovaPrinterReinstallationMessageHandlerSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NovaPrinterReinstallationMessageHandlerSettings"/> class.
        /// </summary>
        /// <param name="fileWatcherPath">The file watcher path.</param>
        /// <param name="fileNameFilter">The file name filter.</param>
        /// <param name="defaultToolTipToolDocumentPath">The default tool tip tool document path.</param>
        public NovaPrinterReinstallationMessageHandlerSettings(string fileWatcherPath, string fileNameFilter, string defaultToolTipToolDocumentPath)
        {
            // Values are taken as given; no path or filter is checked here, so an invalid path
            // only shows up when the watcher or a file copy uses it.
            FileWatcherPath = fileWatcherPath;
            FileNameFilter = fileNameFilter;
            DefaultToolTipToolDocumentPath = defaultToolTipToolDocumentPath;
        }

        /// <summary>
        /// Gets the default tool tip tool document path.
        /// </summary>
        public string DefaultToolTipToolDocumentPath { get; }

        /// <summary>
        /// Gets the FileNameFilter.
        /// </summary>
        public string FileNameFilter { get; }

        /// <summary>
        /// Gets the FileWatcherPath.
        /// </summary>
        public string FileWatcherPath { get; }
    }
}
