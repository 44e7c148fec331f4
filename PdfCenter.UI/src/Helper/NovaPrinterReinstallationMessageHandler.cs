using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Common.Logging;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Messages;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Handler for reinstallation messages by the Nova Virtual Printer Update Service.
    /// </summary>
    /// <seealso cref="PdfCenter.UI.Helper.INovaPrinterReinstallationMessageHandler" />
    [ExcludeFromCodeCoverage]
    public class NovaPrinterReinstallationMessageHandler : INovaPrinterReinstallationMessageHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly INovaPrinterReinstallationMessageHandlerSettings _settings;
        private readonly IToolTipService _toolTipService;
        private readonly IFileOperationHelper _fileOperation;

        /// <summary>
        /// Initializes a new instance of the <see cref="NovaPrinterReinstallationMessageHandler"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="toolTipService">The tool tip service.</param>
        /// <param name="fileOperation">The file operation.</param>
        public NovaPrinterReinstallationMessageHandler(INovaPrinterReinstallationMessageHandlerSettings settings, IToolTipService toolTipService, IFileOperationHelper fileOperation)
        {
            _settings = settings;
            _toolTipService = toolTipService;
            _fileOperation = fileOperation;
        }

        /// <summary>
        /// Sets up the file watcher for recognizing the reinstallation messages.
        /// </summary>
        public void SetupFileWatcher()
        {
            // The watcher is a local variable and nothing here unsubscribes or disposes it; its
            // lifetime depends on the FileWatcher itself.
            var installationServiceMessageWatcher = new FileWatcher(_settings.FileWatcherPath, _settings.FileNameFilter);
            installationServiceMessageWatcher.NewDocumentDetectedEvent += FileWatcherOnNewDocumentDetectedEvent;
            installationServiceMessageWatcher.SetupFileWatcher();
        }

        /// <summary>
        /// Files the watcher on new document detected event.
        /// </summary>
        /// <param name="e">The <see cref="FileSystemEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("ReSharper", "InvokeAsExtensionMethod")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This method implements a fallback for invalid customization")]
        private void FileWatcherOnNewDocumentDetectedEvent(FileSystemEventArgs e)
        {
            // Tooltip failures are logged and swallowed so that the status message below is still
            // sent.
            try
            {
                ShowMessageFromReinstallationService(e);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not show Tooltip!");
                Logger.Error(ex.Message);
            }

            // Runs after the tooltip attempt, whether that attempt succeeded or failed.
            ForwardMessageFromInstallationService();
        }

        /// <summary>
        /// Forwards the message from installation service.
        /// </summary>
        private void ForwardMessageFromInstallationService()
        {
            Messenger.Default.Send(new ReinstallationStatusMessage());
            Logger.Debug("Send ReinstallationStatusMessage to ViewModels.");
        }

        /// <summary>
        /// Shows the message from reinstallation service.
        /// </summary>
        /// <param name="e">The <see cref="FileSystemEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Potential Code Quality Issues", "RECS0165:Asynchronous methods should return a Task instead of void", Justification = "'async void' allows you to call async methods from a context where you can't 'await'. If there isn't an issue with this we can wait for Microsoft to change this messing rule")]
        private void ShowMessageFromReinstallationService(FileSystemEventArgs e)
        {
            Logger.Info("Received message from Reinstallation Service. Will show a tooltip to the user as proxy for service.");
            // Ticks are appended to the file name so repeated messages with the same name get
            // distinct target paths.
            var timeStamp = DateTime.Now.Ticks;
            string newPath = Path.Combine(_settings.DefaultToolTipToolDocumentPath, e.Name + timeStamp);
            // Waits for the writer to release the file, with 30 passed as the limit. If the wait
            // fails, the file is copied instead of moved.
            if (_fileOperation.WaitForFile(e.FullPath, 30))
            {
                // Try to move the file to avoid duplicates. if move fails copy file.
                try
                {
                    Logger.Debug($"Move {e.FullPath} to {newPath}.");
                    File.Move(e.FullPath, newPath);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Logger.Error(ex.Message + Environment.NewLine + "Will try to copy file...");
                    Logger.Debug($"Copy {e.FullPath} to {newPath}.");
                    // The copy overwrites any existing target. The source stays in the watched
                    // folder.
                    File.Copy(e.FullPath, newPath, true);
                }
            }
            else
            {
                Logger.Debug($"Copy {e.FullPath} to {newPath}.");
                File.Copy(e.FullPath, newPath, true);
            }

            // The tooltip always points at the new path, whether the file was moved or copied.
            _toolTipService.ShowBalloonTip(newPath);
        }
    }
}
