/*
 * Lists the ready removable and fixed drives other than C:, and copies each transfer document to
 * the selected drive, into a folder named after the document's source folder. Every copy result is
 * added to a protocol text, which is shown in a modal dialog before CloseEvent is raised. The
 * constructor starts a background worker that watches WMI USB hub arrival and removal events. Each
 * event clears the cached drive list, so the Drives getter reads the drives again. Cleanup signals
 * _usbWatchEnded, which lets the worker stop and dispose its watchers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Common.Logging;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Modal;

namespace PdfCenter.UI.ViewModel
{
    public class ExportOptionsViewModel : ViewModelBase
    {
        private readonly IFolderOperations _folderOperations;

        /// <summary>
        /// The caller's list itself is stored. Each export goes through it and uses each item's
        /// SourcePath and Filename.
        /// </summary>
        private readonly List<TransferDocumentViewModel> _transferDocumentList;

        /// <summary>
        /// A null or empty value makes the Drives getter call ReadDrives. This field is written
        /// only under updateDriveListLock.
        /// </summary>
        private List<string> _drives;

        private RelayCommand _exportDocumentsCommand;

        /// <summary>
        /// Set at the start of an export and cleared on both exit paths, so the export command is
        /// disabled while a copy runs.
        /// </summary>
        private bool _exportDocumentsInProgress;

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Only appended to after construction, so a second export in the same dialog also shows
        /// the lines from the first.
        /// </summary>
        private string _protocolContent;

        private RelayCommand _refreshDrivesCommand;

        private bool _refreshDrivesInProgress;

        // syncronize driveListAccess because the access from USB-event thread must be prevented.
        private object readDrivesLock = new object();
        /// <summary>
        /// The Drives getter holds updateDriveListLock while ReadDrives takes readDrivesLock, so
        /// the two locks are always taken in that order.
        /// </summary>
        private object updateDriveListLock = new object();

        // Set by Cleanup when the dialog is done; ends the USB watch.
        private readonly ManualResetEvent _usbWatchEnded = new ManualResetEvent(false);

        public ExportOptionsViewModel(IFolderOperations folderOperations, List<TransferDocumentViewModel> transferDocumentList)
        {
            _folderOperations = folderOperations;
            _transferDocumentList = transferDocumentList;

            _protocolContent = string.Empty;

            _exportDocumentsInProgress = false;
            _refreshDrivesInProgress = false;

            // The worker is not kept in a field. Its DoWork blocks on _usbWatchEnded, so the watch
            // runs until Cleanup or until the wait times out.
            var usbDrivesWatcherBackgroundWorker = new BackgroundWorker();
            usbDrivesWatcherBackgroundWorker.DoWork += UsbDrivesWatcherBackgroundWorkerDoWork;
            usbDrivesWatcherBackgroundWorker.RunWorkerAsync();
        }

        #region Properties

        /// <summary>
        ///     Is used to inform the view of a delayed task
        ///     so that the close operation is delayed until the success message was read by user
        /// </summary>
        public event EventHandler CloseEvent;

        public List<string> Drives
        {
            get
            {
                lock(updateDriveListLock)
                {
                    // An empty list also triggers a reread, so while no drive is found, every read
                    // of Drives calls ReadDrives again.
                    if (_drives == null || !_drives.Any())
                    {
                        _drives = ReadDrives();
                    }

                    // Example: the drives are "D:\" and "E:\" and SelectedDrive is null; null is
                    // not in the list, so SelectedDrive becomes "D:\".
                    if (_drives != null && _drives.Any() && !_drives.Contains(SelectedDrive))
                    {
                        // The selection falls back to the first drive only when the chosen drive
                        // is not listed, so a refresh keeps the user's earlier choice.
                        SelectedDrive = _drives[0];
                        RaisePropertyChanged(() => SelectedDrive);
                    }

                    return _drives;
                }
            }
        }

        /// <summary>
        ///     The command is used to export all selected documents to the parent folder of the selected drive.
        /// </summary>
        public RelayCommand ExportDocumentsCommand
        {
            get
            {
                if (_exportDocumentsCommand == null)
                {
                    _exportDocumentsCommand = new RelayCommand(OnExportDocuments, CanExecuteExportDocuments);
                }

                return _exportDocumentsCommand;
            }
        }

        /// <summary>
        ///     The command is used to refresh the drive list, to get the latest state.
        /// </summary>
        public RelayCommand RefreshDrivesCommand
        {
            get
            {
                if (_refreshDrivesCommand == null)
                {
                    _refreshDrivesCommand = new RelayCommand(OnRefreshDrives, CanExecuteRefreshDrives);
                }

                return _refreshDrivesCommand;
            }
        }

        public string SelectedDrive { get; set; }

        #endregion

        private static string GetTransferDocumentFolder(string fullName)
        {
            try
            {
                // Example: "X:\Transfer\Job1\a.pdf" gives the directory "X:\Transfer\Job1" and
                // returns "Job1". A file directly in a drive root gives an empty folder name.
                return Path.GetFileName(Path.GetDirectoryName(fullName));
            }
            catch (Exception e)
            {
                Logger.Error("Could not get directory name of document! Will return empty string.");
                Logger.Error(e.Message);
                return string.Empty;
            }
        }

        #region Action Methods

        private bool CanExecuteExportDocuments()
        {
            return !_exportDocumentsInProgress;
        }

        private bool CanExecuteRefreshDrives()
        {
            return !_refreshDrivesInProgress;
        }

        private string GetTargetDirectory(string transferDocumentFolder)
        {
            var parentDirectory = SelectedDrive;
            // A bare "D:" becomes "D:\", so Combine builds "D:\Job1" rather than the
            // drive-relative "D:Job1". Names from ReadDrives already end in a separator.
            if (parentDirectory.EndsWith($"{Path.VolumeSeparatorChar}"))
            {
                parentDirectory += Path.DirectorySeparatorChar;
            }

            try
            {
                // If transferDocumentFolder is empty, Combine returns parentDirectory, and the
                // files land in the drive root.
                return Path.Combine(parentDirectory, transferDocumentFolder);
            }
            catch (Exception e)
            {
                Logger.Error("Could not create target path!");
                Logger.Error(e.Message);
                Logger.Info($"Will return {parentDirectory}");
                return parentDirectory;
            }
        }

        private void OnExportDocuments()
        {
            _exportDocumentsInProgress = true;

            // SelectedDrive stays null when Drives found no drive, because the getter only assigns
            // it from a non-empty list.
            if (SelectedDrive == null)
            {
                var showResultHelper = new ShowResultHelper();

                Logger.Info($"ShowErrorMessageBox with message (MessageBox_PleaseSelectDrive) {Resources.MessageBox_PleaseSelectDrive}");
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_PleaseSelectDrive, null, true, 4d);
                _exportDocumentsInProgress = false;
                return;
            }

            foreach (var documentModel in _transferDocumentList)
            {
                var sourcePath = documentModel.SourcePath;
                var transferDocumentFolder = GetTransferDocumentFolder(sourcePath);

                var targetDirectory = GetTargetDirectory(transferDocumentFolder);
                // Example: drive "D:\", folder "Job1" and file "a.pdf" give "D:\Job1\a.pdf".
                var destinationFileName = Path.Combine(targetDirectory, documentModel.Filename);

                // If this fails, an error box is shown and an error line is added for this
                // document, and the loop goes on with the next one.
                var directoryResult = _folderOperations.CreateNonExistingDirectory("combinedOutputDocumentPath", targetDirectory, Settings.Default.TimeoutDirectoryExistsCheck);
                if (!directoryResult.Success)
                {
                    var showResultHelper = new ShowResultHelper();
                    var message = $"{Resources.MessageBox_CouldNotCreateDirectory}{Environment.NewLine}{targetDirectory}";
                    if (!string.IsNullOrEmpty(directoryResult.ErrorMessage))
                    {
                        message += $"{Environment.NewLine}{Environment.NewLine}{directoryResult.ErrorMessage}";
                    }

                    Logger.Info($"ShowErrorMessageBox with message (MessageBox_CouldNotCreateDirectory) {message}");
                    showResultHelper.ShowErrorMessageBox(message, null, true, 4d);
                    _protocolContent += Resources.Label_Error + "! " + message + Environment.NewLine;
                    continue;
                }

                try
                {
                    // The third argument allows overwriting, so an existing file with the same
                    // name is replaced. A failed copy only adds an error line to the protocol.
                    File.Copy(sourcePath, destinationFileName, true);
                    _protocolContent += documentModel.Filename + ": " + Resources.MessageBox_DocumentSavedSuccessfully + Environment.NewLine;
                }
                catch (Exception e)
                {
                    _protocolContent += Resources.Label_Error + "! " + e.Message + Environment.NewLine;
                }
            }

            _exportDocumentsInProgress = false;
            // ShowDialog blocks until the user closes the protocol, so CloseEvent is raised
            // afterwards, always with true, even when some copies failed.
            ShowProtocol();
            RaiseCloseEvent(true);
        }

        private void OnRefreshDrives()
        {
            // Drops the list under updateDriveListLock, so the next read of Drives calls
            // ReadDrives again. The list a view already holds is left unchanged, because this
            // also runs on the WMI event thread.
            lock (updateDriveListLock)
            {
                _drives = null;
            }

            // The view reads Drives again in response, which calls ReadDrives and may move
            // SelectedDrive to the first drive.
            RaisePropertyChanged(() => Drives);
        }

        /// <summary>
        ///     Reads the drives.
        /// </summary>
        /// <returns>The read result; when it is an empty list, no drive was found.</returns>
        private List<string> ReadDrives()
        {
            lock (readDrivesLock)
            {
                // While this flag is true, CanExecuteRefreshDrives disables the refresh command.
                // The catch below ensures the flag is cleared again.
                _refreshDrivesInProgress = true;
                var drives = new List<string>();

                try
                {
                    var driveInfos = DriveInfo.GetDrives();
                    foreach (var driveInfo in driveInfos)
                    {
                        // Only ready drives count, which skips empty card readers. Network and
                        // optical drives are left out, and root names look like "E:\".
                        if (driveInfo.IsReady && (driveInfo.DriveType == DriveType.Removable || driveInfo.DriveType == DriveType.Fixed) && !driveInfo.RootDirectory.Name.StartsWith("C:"))
                        {
                            drives.Add(driveInfo.RootDirectory.Name);
                        }
                    }
                }
                catch (Exception e)
                {
                    // If the read fails, the drives added before the failure are still returned.
                    Logger.Warn("Could not read drives!");
                    Logger.Error(e.Message);
                }

                _refreshDrivesInProgress = false;
                return drives;
            }
        }

        private void ShowProtocol()
        {
            var printProtocolView = new ProtocolView();
            var viewModel = new ProtocolViewModel(_protocolContent);
            printProtocolView.DataContext = viewModel;
            printProtocolView.ShowDialog();
        }

        #endregion

        #region Event Handling

        private void DeviceInsertedEvent(object sender, EventArrivedEventArgs e)
        {
            // TargetInstance is the Win32_USBHub object named in the watcher's query. Its
            // properties are logged only at debug level.
            var instance = (ManagementBaseObject) e.NewEvent["TargetInstance"];
            Logger.Debug("Device was inserted:");
            foreach (var prop in instance.Properties)
                Logger.Debug(string.Format("\t{0} = {1}", prop.Name, prop.Value));
            // This runs on the WMI event thread, not the UI thread, and so does the
            // PropertyChanged raised in OnRefreshDrives.
            OnRefreshDrives();
        }

        private void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            var instance = (ManagementBaseObject)e.NewEvent["TargetInstance"];
            Logger.Debug("Device was removed:");
            foreach (var prop in instance.Properties)
                Logger.Debug(string.Format("\t{0} = {1}", prop.Name, prop.Value));
            // A removal uses the same refresh, and the getter then falls back to the first drive
            // if the selected one is gone.
            OnRefreshDrives();
        }

        #endregion

        /// <summary>
        ///     Stops the USB watch; called when the dialog has closed.
        /// </summary>
        public override void Cleanup()
        {
            // Releases the WaitOne in UsbDrivesWatcherBackgroundWorkerDoWork, which then stops and
            // disposes both watchers.
            _usbWatchEnded.Set();
            base.Cleanup();
        }

        #region Event Raising

        /// <summary>
        ///     Raises the close event.
        /// </summary>
        /// <param name="ok">if set to <c>true</c> [ok].</param>
        private void RaiseCloseEvent(bool ok)
        {
            // The ok value travels to the listener in DialogResultEventArgs. The handler is
            // null-checked because the view may not have subscribed.
            CloseEvent?.Invoke(this, new DialogResultEventArgs(ok));
        }

        #endregion

        #region USB-drive-connection-events

        private void UsbDrivesWatcherBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            Logger.Debug("Setup background worker to wait on usb events...");

            // WITHIN 2 makes WMI poll for new USB hub instances every 2 seconds, so an insert is
            // noticed after up to that delay.
            var insertWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'"));
            insertWatcher.EventArrived += DeviceInsertedEvent;
            insertWatcher.Start();

            // Removals are polled in the same way, through a second watcher with the same
            // interval.
            var removeWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'"));
            removeWatcher.EventArrived += DeviceRemovedEvent;
            removeWatcher.Start();

            Logger.Debug("...done");

            // Keep the worker alive while waiting for events, until Cleanup ends the watch
            _usbWatchEnded.WaitOne(20000000);
            // Reached after Cleanup sets the event or after 20,000,000 ms (about five and a half
            // hours), whichever comes first.
            insertWatcher.Stop();
            insertWatcher.Dispose();
            removeWatcher.Stop();
            removeWatcher.Dispose();
        }

        #endregion
    }
}
