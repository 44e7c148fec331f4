/*
 * Drives a dialog that transfers a queue of documents into the output folder structure set in the
 * user settings. The user picks an OverwriteMode and a TransferMode. The transfer command calls
 * Transfer on each queued document, deletes the source after a success when the mode is Move, and
 * appends one protocol line per outcome. The protocol is then shown in a modal ProtocolView, and
 * CloseEvent is raised only after that dialog closes. TransferDataText and TransferDataTextWarning
 * build their text from the current user settings.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Common.Logging;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using PdfCenter.Domain;
    using PdfCenter.Domain.Model.Enum;
    using PdfCenter.Infrastructure.FS;
    using PdfCenter.UI.DataObjects;
    using PdfCenter.UI.Properties;
    using PdfCenter.UI.View.Modal;

    public class TransferOptionsViewModel : ViewModelBase
    {
        #region Fields

        #region Constants

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #endregion Constants

        #region Fields

        /// <summary>
        /// Held by reference and processed in list order. Changes the caller makes to the list
        /// before the command runs are seen here.
        /// </summary>
        private readonly List<TransferDocumentViewModel> _transferDocumentsQueue;
        private readonly UserSettingsSingleton _userSettings;

        #endregion Fields

        #region Backing Fields

        private OverwriteMode _overwriteMode;
        /// <summary>
        /// Starts empty and only grows. It is not reset after a run, so running the command again
        /// appends to the earlier entries.
        /// </summary>
        private string _protocolContent;
        private RelayCommand _transferDocumentsCommand;
        private TransferMode _transferMode;

        #endregion Backing Fields

        #endregion Fields

        #region Construction

        public TransferOptionsViewModel(
            List<TransferDocumentViewModel> transferDocumentsQueue,
            IMainViewModelProxy mainViewModelProxy,
            UserSettingsSingleton userSettingsSingleton)
        {
            ViewModelProxy = mainViewModelProxy;
            _userSettings = userSettingsSingleton;
            _transferDocumentsQueue = transferDocumentsQueue;
            // default picks the enum member with value zero for both modes.
            OverwriteMode = default;
            TransferMode = default;
            _protocolContent = string.Empty;
        }

        /// <summary>
        /// Leaves the queue, the settings and the proxy unset. The text properties and the transfer
        /// command read the settings and the queue, so they rely on the other constructor.
        /// </summary>
        public TransferOptionsViewModel()
        {
        }

        #endregion Construction

        #region Events

        /// <summary>
        /// Raised with a DialogResultEventArgs, so a subscriber needs a cast to read the result.
        /// </summary>
        public event EventHandler CloseEvent;

        #endregion Events

        #region Properties

        public OverwriteMode OverwriteMode
        {
            get => _overwriteMode;
            set
            {
                _overwriteMode = value;
                RaisePropertyChanged(() => OverwriteMode);
            }
        }

        public string TransferDataText
        {
            get
            {
                // This no-structure text stays only when level one is neither Date nor VehicleId.
                // Levels two and three still append their labels even then.
                var result = string.Format(Resources.LabeL_TransferDataWithoutFolderStructureText, _userSettings.CurrentSettings.PdfOutputPath);
                switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelOne)
                {
                    case FolderLevelOptions.Date:
                        result = string.Format(Resources.LabeL_TransferDataWithFolderStructureText, _userSettings.CurrentSettings.PdfOutputPath, Resources.Label_Date);
                        break;

                    case FolderLevelOptions.VehicleId:
                        result = string.Format(Resources.LabeL_TransferDataWithFolderStructureText, _userSettings.CurrentSettings.PdfOutputPath, Resources.Label_VehicleId);
                        break;
                }

                switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelTwo)
                {
                    case FolderLevelOptions.Date:
                        // Example: with level one set to Date and level two set to VehicleId, the
                        // result is the folder-structure text formatted with the output path and
                        // the Date label, followed by a backslash and the VehicleId label.
                        result = $"{result}\\{Resources.Label_Date}";
                        break;
                    case FolderLevelOptions.VehicleId:
                        result = $"{result}\\{Resources.Label_VehicleId}";
                        break;
                }

                switch (_userSettings.CurrentSettings.PdfOutputPathSubLevelThree)
                {
                    case FolderLevelOptions.Date:
                        result = $"{result}\\{Resources.Label_Date}";
                        break;
                    case FolderLevelOptions.VehicleId:
                        result = $"{result}\\{Resources.Label_VehicleId}";
                        break;
                }

                return result;
            }
        }

        public string TransferDataTextWarning
        {
            get
            {
                // Non-empty only when the settings report that the folder structure contains an
                // order number.
                if (PdfOutputPathContainsOrderNumber())
                {
                    return Resources.Label_TransferDataTextWarning;
                }

                return string.Empty;
            }
        }

        public RelayCommand TransferDocumentsCommand
        {
            get
            {
                if (_transferDocumentsCommand == null)
                {
                    _transferDocumentsCommand = new RelayCommand(OnTransferDocuments);
                }

                return _transferDocumentsCommand;
            }
        }

        public TransferMode TransferMode
        {
            get => _transferMode;
            set
            {
                _transferMode = value;
                RaisePropertyChanged(() => TransferMode);
            }
        }

        public IMainViewModelProxy ViewModelProxy { get; }

        #endregion Properties

        #region Methods

        private void OnTransferDocuments()
        {
            // Runs synchronously on the calling thread. A failed item adds an error line and the
            // loop moves on to the next item.
            foreach (var item in _transferDocumentsQueue)
            {
                OperationResultProxy<bool> transferResult = item.Transfer(OverwriteMode);
                if (!transferResult.Success)
                {
                    Logger.Error($"Error: Document {item.SourcePath} could not be saved to target structure: {transferResult.ErrorMessage}");
                    // Error lines carry only the error message, not the file name; the source path
                    // appears only in the log.
                    _protocolContent += $"{Resources.Label_Error}! {transferResult.ErrorMessage}{Environment.NewLine}";
                }
                else
                {
                    Logger.Info($"Document {item.SourcePath} saved successfully in target structure.");
                    _protocolContent += $"{item.Filename}: {Resources.MessageBox_DocumentSavedSuccessfully}{Environment.NewLine}";
                    // The source is deleted only after a successful transfer in Move mode, so a
                    // failed transfer always leaves the source file in place.
                    if (TransferMode == TransferMode.Move)
                    {
                        var deleteResult = FileOperations.DeleteFile(item.SourcePath);
                        if (!deleteResult.Success)
                        {
                            Logger.Error($"Error: Document {item.SourcePath} could not be deleted: {deleteResult.ErrorMessage}");
                            _protocolContent += $"{Resources.Label_Error}! {deleteResult.ErrorMessage}{Environment.NewLine}";
                        }
                        else
                        {
                            Logger.Info($"Document {item.SourcePath} deleted successfully.");
                            _protocolContent += $"{item.Filename}: {Resources.MessageBox_DocumentDeletedSuccessfully}{Environment.NewLine}";
                        }
                    }
                }
            }

            // ShowDialog blocks until the protocol window closes, so the close event follows that.
            ShowProtocol();

            // Always passes true, even when every transfer failed.
            RaiseCloseEvent(true);
        }

        private bool PdfOutputPathContainsOrderNumber()
        {
            return _userSettings.CurrentSettings.FolderStructureContainsOrderNumber;
        }

        private void RaiseCloseEvent(bool ok)
        {
            CloseEvent?.Invoke(this, new DialogResultEventArgs(ok));
        }

        private void ShowProtocol()
        {
            var view = new ProtocolView();

            var viewModel = new ProtocolViewModel(_protocolContent);
            view.DataContext = viewModel;

            // The dialog result is discarded.
            _ = view.ShowDialog();
        }

        #endregion Methods
    }
} // namespace PdfCenter.UI.ViewModel
