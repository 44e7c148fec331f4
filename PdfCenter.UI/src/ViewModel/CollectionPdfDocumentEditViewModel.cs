/*
 * Backs a dialog that edits one collection of documents, taken from the main view proxy's
 * selection when the dialog is built. The user reorders or removes entries only in a working copy,
 * and UpdateCollection writes that copy back into the collection. Other commands act on the live
 * collection instead: delete it after a confirmation prompt, edit its attributes through
 * CollectionHelper, or merge its documents into one PDF at a chosen path, either to print it or to
 * save and close the collection. The outcome leaves through CloseEvent as a DialogResultEventArgs
 * flag: true after delete, save or update, and false on cancel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common.Logging;
using GalaSoft.MvvmLight.Command;
using PdfCenter.Domain;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Base;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Modal.Prompt;
using Resource = PdfCenter.UI.Properties.Resources;

namespace PdfCenter.UI.ViewModel
{
    public class CollectionPdfDocumentEditViewModel : Notifier
    {
        private readonly IFileOperationHelper _fileOperations;
        private readonly ICollectionService _collectionService;
        private readonly UserSettingsSingleton _userSettings;

        /// <summary>
        /// Set by each move or remove that succeeds; UpdateCollection copies the working list back
        /// only when this is true, so updating after no edits leaves the collection untouched.
        /// </summary>
        private bool _collectionChanged;
        /// <summary>
        /// Working copy of the collection's document list, created on the first read of
        /// CollectionDuplicate. The move and remove handlers use this field directly, so that
        /// property must have been read before they run; otherwise the resulting exception is
        /// caught and logged, and nothing changes.
        /// </summary>
        private ObservableCollection<BaseFileViewModel> _collectionDuplicate;
        private CollectionHelper _collectionHelper;
        private IInstalledPrintersService _installedPrintersService;
        private string _selectedDuplicate;

        public CollectionPdfDocumentEditViewModel(IMainViewModelProxy mainViewModelProxy,
            UserSettingsSingleton userSettings, IInstalledPrintersService installedPrintersService,
            IFolderOperations folderOperations, IFileOperationHelper fileOperations, ICollectionService collectionService)
        {
            // The selected collection is captured once here, so later changes to the proxy's
            // selection do not retarget this dialog.
            ViewModelProxy = mainViewModelProxy;
            CurrentSelectedCollection = ViewModelProxy.SelectedCollection;
            _userSettings = userSettings;
            _installedPrintersService = installedPrintersService;
            _fileOperations = fileOperations;
            _collectionService = collectionService;
            // CollectionHelper gets the same proxy, settings and collection service, and supplies
            // both the attribute editing and the save path used for merging.
            _collectionHelper = new CollectionHelper(mainViewModelProxy, folderOperations, userSettings, collectionService);
        }

        public event EventHandler CloseEvent;

        /// <summary>
        /// Listeners receive the OK flag through DialogResultEventArgs, even though the event is
        /// typed as a plain EventHandler.
        /// </summary>
        private void RaiseCloseEvent(bool ok)
        {
            CloseEvent?.Invoke(this, new DialogResultEventArgs(ok));
        }

        public ObservableCollection<BaseFileViewModel> CollectionDuplicate
        {
            get
            {
                if (_collectionDuplicate == null)
                {
                    // Copies the item references into a new ObservableCollection, so reordering or
                    // removing here does not touch the collection's own list, while the items
                    // themselves are shared.
                    _collectionDuplicate = new ObservableCollection<BaseFileViewModel>(CurrentSelectedCollection.BaseFileViewModels);
                }

                return _collectionDuplicate;
            }
        }

        public CollectionViewModel CurrentSelectedCollection { get; }

        /// <summary>
        /// Index of the selected row in the working copy, set from outside and never validated
        /// here. For example, -1 makes Move down and RemoveAt throw (caught and logged), while Move
        /// up treats it as a no-op.
        /// </summary>
        public int DocumentListSelectedIndex { get; set; }

        public string SelectedDuplicate
        {
            get
            {
                return _selectedDuplicate;
            }

            set
            {
                _selectedDuplicate = value;
                RaisePropertyChanged(() => SelectedDuplicate);
            }
        }

        public IMainViewModelProxy ViewModelProxy { get; }

        #region RelayCommands

        private RelayCommand _cancelCommand;
        private RelayCommand _deleteCollectionCommand;
        private RelayCommand _editCollectionAttributesCommand;
        private RelayCommand _moveDocumentDownCommand;
        private RelayCommand _moveDocumentUpCommand;
        private RelayCommand _paperPrintCommand;
        private RelayCommand _removeDocumentFromCollectionCommand;
        private RelayCommand _saveCollectionAsPdfCommand;
        private RelayCommand _updateCollectionCommand;
        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));
        public RelayCommand DeleteCollectionCommand => _deleteCollectionCommand ?? (_deleteCollectionCommand = new RelayCommand(OnDeleteCollection));
        public RelayCommand EditCollectionAttributesCommand => _editCollectionAttributesCommand ?? (_editCollectionAttributesCommand = new RelayCommand(OnEditCollectionAttributes));
        public RelayCommand MoveDocumentDownCommand => _moveDocumentDownCommand ?? (_moveDocumentDownCommand = new RelayCommand(OnMoveDocumentDown));
        public RelayCommand MoveDocumentUpCommand => _moveDocumentUpCommand ?? (_moveDocumentUpCommand = new RelayCommand(OnMoveDocumentUp));
        public RelayCommand PaperPrintCommand => _paperPrintCommand ?? (_paperPrintCommand = new RelayCommand(OnPaperPrint));

        public RelayCommand RemoveDocumentFromCollectionCommand => _removeDocumentFromCollectionCommand ?? (_removeDocumentFromCollectionCommand = new RelayCommand(OnRemoveDocumentFromCollection));
        public RelayCommand SaveCollectionAsPdfCommand => _saveCollectionAsPdfCommand ?? (_saveCollectionAsPdfCommand = new RelayCommand(OnSaveCollectionAsPdf));
        public RelayCommand UpdateCollectionCommand => _updateCollectionCommand ?? (_updateCollectionCommand = new RelayCommand(OnUpdateCollection));

        #endregion RelayCommands

        /// <summary>
        /// Returns null when the path is null or empty; otherwise returns the service's result from
        /// writing the merged PDF to that path.
        /// </summary>
        private OperationResultProxy<bool> CreateMultiPdf(CollectionViewModel collection, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return _collectionService.FinalizeCollection(collection, path);
            }

            return null;
        }

        #region OnEvents

        private void OnCancel()
        {
            RaiseCloseEvent(false);
        }

        private void OnDeleteCollection()
        {
            // Option one is the delete button; the cancel button is shown as a third way out.
            var viewModel = new CustomOptionPromptViewModel { CancelButtonIsVisible = true, OptionOneButtonLabel = Resource.Btn_Delete, OptionTwoButtonLabel = Resource.Btn_NoDelete, Question = string.Format(Resource.Label_DeleteCollectionYesNo, CurrentSelectedCollection.DisplayName), WindowHeader = Resource.Title_DeleteCollection };
            var prompt = new CustomOptionPromptView();
            prompt.SetViewModel(viewModel);
            try
            {
                // Owner is the one active window. If SingleOrDefault throws because more than one
                // window reports active, the main window is used; if none is active, Owner stays
                // null.
                prompt.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
            }
            catch (Exception)
            {
                prompt.Owner = Application.Current.MainWindow;
            }
            prompt.ShowDialog();
            // Anything other than option one, including cancel or closing the prompt, leaves the
            // collection in place.
            if (prompt.Result != CustomOptionPromptResult.OptionOne)
                return;

            // Deletion goes through the service twice: once with the proxy and once for the
            // collection's repository, before the dialog closes with true.
            _collectionService.DeleteCollection(CurrentSelectedCollection, ViewModelProxy);
            _collectionService.DeleteCollectionRepository(CurrentSelectedCollection);
            RaiseCloseEvent(true);
        }

        private void OnEditCollectionAttributes()
        {
            if (CurrentSelectedCollection != null)
            {
                // Attribute editing works on the live collection, not the working copy, so its
                // effect does not wait for UpdateCollection.
                var editCollectionAttributesResult = _collectionHelper.EditCollectionAttributes(CurrentSelectedCollection);
                if (editCollectionAttributesResult.Success)
                {
                    // Plain success shows nothing; only the SpecialCharsReplaced outcome produces
                    // an informational message.
                    if (editCollectionAttributesResult.HelperOperationResult.Equals(HelperOperationResults.SpecialCharsReplaced))
                    {
                        var showResultHelper = new ShowResultHelper();
                        Logger.Info("ShowSuccessMessageBox with message (MessageBox_CollectionCreatedSuccessfulWithReplacements) " + Resources.MessageBox_CollectionCreatedSuccessfulWithReplacements);
                        showResultHelper.ShowSuccessMessageBox(Resources.MessageBox_CollectionCreatedSuccessfulWithReplacements, interval: 4);
                    }
                }
                else
                {
                    var showResultHelper = new ShowResultHelper();
                    Logger.Info("ShowErrorMessageBox with message (MessageBox_CollectionUpdateError) and details from failed method.");
                    showResultHelper.ShowErrorMessageBox(editCollectionAttributesResult.ErrorMessage, interval: 4);
                }
            }
            else
            {
                var showResultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_NoCollectionSelected) " + Resources.MessageBox_NoCollectionSelected);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_NoCollectionSelected, interval: 4);
            }
        }

        private void OnMoveDocumentDown()
        {
            try
            {
                // With 3 items and index 1, 1 < 2, so the item moves to index 2; at index 2 the
                // check fails and nothing moves.
                if (DocumentListSelectedIndex < _collectionDuplicate.Count - 1)
                {
                    _collectionDuplicate.Move(DocumentListSelectedIndex, DocumentListSelectedIndex + 1);
                    _collectionChanged = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
        }

        private void OnMoveDocumentUp()
        {
            try
            {
                // Index 0 is already at the top, so only indexes above 0 move up.
                if (DocumentListSelectedIndex > 0)
                {
                    _collectionDuplicate.Move(DocumentListSelectedIndex, DocumentListSelectedIndex - 1);
                    _collectionChanged = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Checks run in a fixed order: a collection must be selected, it must have documents, and
        /// the default paper printer must be present. After that, the documents are merged into one
        /// PDF at the save path and that file is sent to the printer.
        /// </summary>
        private void OnPaperPrint()
        {
            var showResultHelper = new ShowResultHelper();
            if (CurrentSelectedCollection == null)
            {
                Logger.Info("ShowErrorMessageBox with message (MessageBox_NoCollectionSelected) " + Resources.MessageBox_NoCollectionSelected);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_NoCollectionSelected, interval: 4);
                return;
            }

            // The emptiness check and the merge both use the collection's current list, not the
            // working copy, so pending reorders or removals are not included.
            if (!CurrentSelectedCollection.BaseFileViewModels.Any())
            {
                Logger.Info("ShowErrorMessageBox with message (MessageBox_CollectionEmpty) " + Resources.MessageBox_CollectionEmpty);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_CollectionEmpty, interval: 4);
                return;
            }

            if (_installedPrintersService.DefaultPaperPrinterIsMissing)
            {
                Logger.Info("ShowErrorMessageBox with message (MessageBox_SelectedPrinterNotAvailable) " + Resources.MessageBox_SelectedPrinterNotAvailable);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_SelectedPrinterNotAvailable, interval: 4);
                return;
            }

            var pathProxy = _collectionHelper.GetCollectionSavePath(CurrentSelectedCollection);
            // If no path is obtained, the method ends without showing any message.
            if (pathProxy.Success)
            {
                var createMultiPdfResult = CreateMultiPdf(CurrentSelectedCollection, pathProxy.Result);
                if (createMultiPdfResult.Success)
                {
                    // The merged file at the save path is printed, using the default paper printer
                    // and duplex mode from the current settings.
                    var printResult = _fileOperations.PrintDocument(pathProxy.Result, _userSettings.CurrentSettings.DefaultPaperPrinter, _userSettings.CurrentSettings.DuplexModeForVeryPdf);

                    if (printResult.Success)
                    {
                        Logger.Info("ShowSuccessMessageBox with message (Resources.MessageBox_DocumentPrintedSuccessfully) " + Resources.MessageBox_DocumentPrintedSuccessfully);
                        showResultHelper.ShowSuccessMessageBox(Resources.MessageBox_DocumentPrintedSuccessfully, interval: 4);
                    }
                    else
                    {
                        Logger.Info("ShowErrorMessageBox with message (resultProxy.ErrorMessage) " + printResult.ErrorMessage);
                        showResultHelper.ShowErrorMessageBox(printResult.ErrorMessage, null, false, 4);
                    }
                }
                else
                {
                    Logger.Info("ShowErrorMessageBox with message (createMultiPdfResult.ErrorMessage) " + createMultiPdfResult.ErrorMessage);
                    showResultHelper.ShowErrorMessageBox(createMultiPdfResult.ErrorMessage, null, false, 4);
                }
            }
        }

        private void OnRemoveDocumentFromCollection()
        {
            try
            {
                Logger.Debug(string.Format("Removing document with index {0}", DocumentListSelectedIndex));
                // RemoveAt throws for an index outside the list, for example -1 when no row is
                // selected; the catch logs the error and the change flag stays unset.
                _collectionDuplicate.RemoveAt(DocumentListSelectedIndex);
                _collectionChanged = true;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Uses the same selection and emptiness checks as printing. After the merge succeeds, the
        /// collection is closed and then deleted from the main view, and the dialog closes with
        /// true.
        /// </summary>
        private void OnSaveCollectionAsPdf()
        {
            var showResultHelper = new ShowResultHelper();
            if (CurrentSelectedCollection != null)
            {
                if (CurrentSelectedCollection.BaseFileViewModels.Any())
                {
                    var pathProxy = _collectionHelper.GetCollectionSavePath(CurrentSelectedCollection);
                    if (pathProxy.Success)
                    {
                        var createMultiPdfResult = CreateMultiPdf(CurrentSelectedCollection, pathProxy.Result);
                        if (createMultiPdfResult.Success)
                        {
                            // The collection is closed into the storage location named in the
                            // application settings before it is deleted, so the close step still
                            // has the collection's data.
                            _collectionService.CloseCollection(CurrentSelectedCollection, Settings.Default.InternalStorageForClosedCollections);
                            _collectionService.DeleteCollection(CurrentSelectedCollection, ViewModelProxy);
                            RaiseCloseEvent(true);
                        }
                        else
                        {
                            Logger.Info("ShowErrorMessageBox with message (createMultiPdfResult.ErrorMessage) " + createMultiPdfResult.ErrorMessage);
                            showResultHelper.ShowErrorMessageBox(createMultiPdfResult.ErrorMessage, null, false, 4);
                        }
                    }
                    else
                    {
                        // A failed path lookup with an empty error message is left silent, and the
                        // dialog stays open.
                        if (!string.IsNullOrEmpty(pathProxy.ErrorMessage))
                        {
                            Logger.Info("ShowErrorMessageBox with message (pathProxy.ErrorMessage) " + pathProxy.ErrorMessage);
                            showResultHelper.ShowErrorMessageBox(pathProxy.ErrorMessage, null, false, 4);
                        }
                    }
                }
                else
                {
                    Logger.Info("ShowErrorMessageBox with message (MessageBox_CollectionEmpty) " + Resources.MessageBox_CollectionEmpty);
                    // This message stays up for 10 rather than 4.
                    showResultHelper.ShowErrorMessageBox(Resources.MessageBox_CollectionEmpty, interval: 10);
                }
            }
            else
            {
                Logger.Info("ShowErrorMessageBox with message (MessageBox_NoCollectionSelected) " + Resources.MessageBox_NoCollectionSelected);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_NoCollectionSelected, interval: 4);
            }
        }

        private void OnUpdateCollection()
        {
            // The dialog closes with true whether or not anything changed.
            UpdateCollection();
            RaiseCloseEvent(true);
        }

        #endregion OnEvents

        #region Methods

        private void UpdateCollection()
        {
            if (_collectionChanged)
            {
                // The live list is cleared and every working-copy item is re-added in its current
                // order. For example, moving A down in [A, B] gives [B, A], which replaces [A, B].
                // The proxy then raises its notification for updated documents.
                CurrentSelectedCollection.BaseFileViewModels.Clear();
                CollectionDuplicate.ToList().ForEach(d =>
                {
                    CurrentSelectedCollection.BaseFileViewModels.Add(d);
                }
                );
                ViewModelProxy.RaisePropertyChangedOnUpdatedDocuments();
            }
        }

        #endregion Methods

        /// <summary>
        /// The logger takes its name from the declaring type, found by reflection on the static
        /// initializer.
        /// </summary>
        private static readonly ILog Logger =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
    }
}
