/*
 * Backs the main tools window. It exposes bindable commands that act on three things: the document
 * currently selected through MainViewModelProxy, the selected collection, and a local queue of PDF
 * files gathered from folders for transfer or export. Injected status services raise valid and
 * invalid events, and these flip three boolean flags the view can bind to; only the printer flag
 * gates a command here. Each command property builds its RelayCommand on first read and caches it.
 * Each handler first runs guard checks that show an error box and stop when the selection or
 * settings are unusable, then either enqueues work on the selected document or opens a modal view
 * and waits for it to close.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.Platform;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.UI.Converter;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.View.Main;
using PdfCenter.UI.View.Modal;
using PdfCenter.UI.View.Modal.MessageBox;
using PdfCenter.UI.View.Modal.Prompt;
using PdfCenter.UI.Properties;

namespace PdfCenter.UI.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// One logger shared by all instances, named after the declaring type found through
        /// reflection when the type is initialised.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Built in the constructor from the injected services rather than injected itself; the
        /// same instance is handed to every TransferDocumentViewModel created by
        /// AddDocumentsToQueue.
        /// </summary>
        private readonly DocumentService _documentService;
        private readonly IFileOperationHelper _fileOperations;
        private readonly IFolderOperations _folderOperations;
        private readonly IInstalledPrintersService _installedPrintersService;
        private readonly IRequiredDocumentMetaDataInspector _requiredDocumentMetaDataInspector;
        private readonly ICollectionService _collectionService;
        private readonly IToolTipService _toolTipService;
        /// <summary>
        /// Read through CurrentSettings at each use, so guards such as the cloud service check and
        /// the auto-upload switch see the settings as they are when the command runs, not as they
        /// were at construction.
        /// </summary>
        private readonly UserSettingsSingleton _userSettings;
        /// <summary>
        /// The status flags start true, so the view shows no warning until the matching service
        /// raises its invalid event.
        /// </summary>
        private bool _cloudServiceStatus = true;
        private RelayCommand _addSelectedDocumentToCollection;
        private RelayCommand _changeDocumentAttributesCommand;
        private RelayCommand _createNewCollectionCommand;
        private RelayCommand _changeNotesCommand;
        private RelayCommand _emptyDocumentsListCommand;
        private RelayCommand _exportDocumentsCommand;
        private RelayCommand _importDocumentsFromDasPrintsFolderCommand;
        private RelayCommand _importDocumentsFromXdPrintsFolderCommand;
        private RelayCommand _manageCollectionsCommand;
        private RelayCommand _printDocumentCommand;
        private bool _pdfOutputPathStatus = true;
        private RelayCommand _saveDocumentCommand;
        private RelayCommand _selectAndImportDocumentsFromAlternativeFolderCommand;
        private RelayCommand _selectCollectionTabCommand;
        private RelayCommand _selectUploadTabCommand;
        /// <summary>
        /// Index of the visible tab as set by the tab handlers: 0 single document, 1 collection, 2
        /// transfer, 3 upload.
        /// </summary>
        private int _selectedTab;
        private RelayCommand _selectSingleDocumentTabCommand;
        private RelayCommand _selectTransferDocumentsTabCommand;
        private bool _selectedPrinterStatus = true;
        private RelayCommand _showUploadErrorCommand;
        private RelayCommand _transferDocumentsCommand;
        private RelayCommand _uploadSelectedDocumentsCommand;

        /// <summary>
        /// Stores the dependencies, wires every status event to the setter of its matching flag,
        /// and decides once whether upload is enabled. Because the handlers are attached here, an
        /// event a status service raised before construction is never seen, and that flag stays at
        /// its default true until the next event.
        /// </summary>
        public MainViewModel(IToolTipService toolTipService,
            IInstalledPrintersService installedPrintersService,
            IMainViewModelProxy mainViewModelProxy,
            UserSettingsSingleton userSettingsSingleton,
            IPDFOutputPathStatusService pdfOutputPathStatusService,
            ICloudServiceStatusService cloudServiceStatusService,
            IFolderOperations folderOperations,
            IFileOperationHelper fileOperations,
            IPlatformInformationService platformInformationService,
            IRequiredDocumentMetaDataInspector requiredDocumentMetaDataInspector,
            ICollectionService collectionService,
            IDocumentCombineService documentCombineService)
        {
            _toolTipService = toolTipService;
            _installedPrintersService = installedPrintersService;
            MainViewModelProxy = mainViewModelProxy;
            _userSettings = userSettingsSingleton;
            _folderOperations = folderOperations;
            _fileOperations = fileOperations;
            _requiredDocumentMetaDataInspector = requiredDocumentMetaDataInspector;
            _collectionService = collectionService;

            // TransferDocumentsQueue is created here, so the import, export and transfer handlers
            // find an empty queue rather than null unless the public setter replaces it.
            _documentService = new DocumentService(folderOperations, fileOperations, userSettingsSingleton, documentCombineService);
            TransferDocumentsQueue = new ObservableCollection<TransferDocumentViewModel>();

            // A finished multi-document result from the collection service ends in the success box
            // shown by CollectionService_MultiDocumentCreatedEvent.
            _collectionService.MultiDocumentCreatedEvent += CollectionService_MultiDocumentCreatedEvent;

            installedPrintersService.PrinterSettingInvalidEvent += OnPrinterSettingInvalidEvent;
            installedPrintersService.PrinterSettingValidEvent += OnPrinterSettingValidEvent;
            Logger.Debug("IInstalledPrintersService instantiated");

            pdfOutputPathStatusService.PdfOutputPathSettingInvalidEvent += OnPDFOutputPathStatusInvalidEvent;
            pdfOutputPathStatusService.PdfOutputPathSettingValidEvent += OnPDFOutputPathStatusValidEvent;
            Logger.Debug("Registered to PDFOutputPathStatusService events");

            cloudServiceStatusService.CloudServiceConnectionCheckInvalidEvent += OnCloudServiceConnectionCheckInvalidEvent;
            cloudServiceStatusService.CloudServiceConnectionCheckValidEvent += OnCloudServiceConnectionCheckValidEvent;
            cloudServiceStatusService.SelectedCloudServiceIsNotSupportedEvent +=
                OnCloudServiceStatusServiceSelectedCloudServiceIsNotSupportedEvent;
            cloudServiceStatusService.SelectedCloudServiceIsSupportedEvent +=
                OnCloudServiceStatusServiceSelectedCloudServiceIsSupportedEvent;
            Logger.Debug("Registered to CloudServiceStatusService events");

            // Combines platform information with the IsUploadEnabled setting and the country list
            // from application settings. The result is fixed for the life of this view model
            // because IsUploadEnabled has no setter.
            var uploadEnabledHelper = new UploadEnabledHelper(platformInformationService, Properties.Settings.Default.IsUploadEnabled, Properties.Settings.Default.UploadEnabledCountryList);
            IsUploadEnabled = uploadEnabledHelper.CheckIfUploadIsEnabled();
        }

        /// <summary>
        /// Cleared by either the connection-check-invalid or the unsupported-service event and set
        /// by either valid counterpart, so the last event received decides the value.
        /// </summary>
        public bool CloudServiceStatus
        {
            get => _cloudServiceStatus;
            set
            {
                _cloudServiceStatus = value;
                RaisePropertyChanged(() => CloudServiceStatus);
            }
        }

        public string DisplayedTitle => Resources.Header_Tools;

        /// <summary>
        /// These three settings properties read the current settings on each get, but this class
        /// raises no change notification for them, so the view sees a new value only when it reads
        /// the property again.
        /// </summary>
        public bool FileNameStructureContainsOrderNumber =>
            _userSettings.CurrentSettings.FileNameStructureContainsOrderNumber;

        public bool FolderStructureContainsOrderNumber =>
            _userSettings.CurrentSettings.FolderStructureContainsOrderNumber;

        public bool FolderStructureContainsVehicleId =>
            _userSettings.CurrentSettings.FolderStructureContainsVehicleId;

        public bool IsUploadEnabled { get; }

        /// <summary>
        /// Shared state: the selected document, the selected collection, the collection list and
        /// the document lists all come from this proxy, and the collection dialogs receive this
        /// same instance.
        /// </summary>
        public IMainViewModelProxy MainViewModelProxy { get; }
        /// <summary>
        /// Set only by the output path status events; nothing in this class reads it, so it serves
        /// the view alone.
        /// </summary>
        public bool PDFOutputPathStatus
        {
            get => _pdfOutputPathStatus;
            set
            {
                _pdfOutputPathStatus = value;
                RaisePropertyChanged(() => PDFOutputPathStatus);
            }
        }

        /// <summary>
        /// Loads the image from resources on every read; no instance is cached between reads.
        /// </summary>
        public BitmapImage SelectedIconImage =>
            ResourceHelper.LoadImageFromResources("tab_functions_act.png");

        /// <summary>
        /// The only status flag this class reads itself: OnPrintDocument refuses to print while it
        /// is false.
        /// </summary>
        public bool SelectedPrinterStatus
        {
            get => _selectedPrinterStatus;
            set
            {
                _selectedPrinterStatus = value;
                RaisePropertyChanged(() => SelectedPrinterStatus);
            }
        }

        /// <summary>
        /// The setter raises a change notification even when the value does not change; for
        /// example, selecting the collection tab while already on tab 1 still notifies.
        /// </summary>
        public int SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;
                RaisePropertyChanged(() => SelectedTab);
            }
        }

        /// <summary>
        /// Holds the files picked up from folders. Duplicates are not filtered, so importing the
        /// same folder twice queues each PDF twice.
        /// </summary>
        public ObservableCollection<TransferDocumentViewModel> TransferDocumentsQueue { get; set; }

        public BitmapImage UnselectedIconImage =>
            ResourceHelper.LoadImageFromResources("tab_functions_inact.png");

        /// <summary>
        /// Converts the output path to a display name using an English culture, then shows a
        /// success box with that name. The message is formatted twice, once for the log and once
        /// for the box. The arguments null, true and 5 are passed to ShowSuccessMessageBox as they
        /// stand.
        /// </summary>
        private void CollectionService_MultiDocumentCreatedEvent(string outputDocumentPath)
        {
            var resultHelper = new ShowResultHelper();
            var pdfOutputPathToDisplayNameConverter = new PDFOutputPathToDisplayNameConverter();
            var displayName =
                (string)pdfOutputPathToDisplayNameConverter.Convert(outputDocumentPath, typeof(string), null,
                    new System.Globalization.CultureInfo("en"));
            Logger.Info("ShowSuccessMessageBox with message (MessageBox_MultiPDFDocumentSuccesfullyCreated) " +
                        string.Format(Resources.MessageBox_MultiPDFDocumentSuccesfullyCreated, displayName));
            resultHelper.ShowSuccessMessageBox(
                string.Format(Resources.MessageBox_MultiPDFDocumentSuccesfullyCreated, displayName), null, true, 5d);
        }

        /// <summary>
        /// The four cloud handlers map two event pairs onto one flag; for example, a valid
        /// connection check arriving after an unsupported-service event sets the flag back to true.
        /// </summary>
        private void OnCloudServiceConnectionCheckInvalidEvent()
        {
            CloudServiceStatus = false;
        }

        private void OnCloudServiceConnectionCheckValidEvent()
        {
            CloudServiceStatus = true;
        }

        private void OnCloudServiceStatusServiceSelectedCloudServiceIsNotSupportedEvent()
        {
            CloudServiceStatus = false;
        }

        private void OnCloudServiceStatusServiceSelectedCloudServiceIsSupportedEvent()
        {
            CloudServiceStatus = true;
        }

        private void OnPDFOutputPathStatusInvalidEvent()
        {
            PDFOutputPathStatus = false;
        }

        private void OnPDFOutputPathStatusValidEvent()
        {
            PDFOutputPathStatus = true;
        }

        /// <summary>
        /// Printer validity events only toggle SelectedPrinterStatus; the printer itself is checked
        /// again only when the service raises a new event.
        /// </summary>
        private void OnPrinterSettingInvalidEvent()
        {
            SelectedPrinterStatus = false;
        }

        private void OnPrinterSettingValidEvent()
        {
            SelectedPrinterStatus = true;
        }

        /// <summary>
        /// Each command property creates its RelayCommand on first read and returns the cached
        /// instance afterwards, so bindings always get the same object. None of them supply a
        /// can-execute check, so all validation happens inside the handlers.
        /// </summary>
        public RelayCommand AddSelectedDocumentToCollection
        {
            get
            {
                if (_addSelectedDocumentToCollection == null)
                {
                    _addSelectedDocumentToCollection = new RelayCommand(OnAddSelectedDocumentToCollection);
                }

                return _addSelectedDocumentToCollection;
            }
        }

        public RelayCommand ChangeDocumentAttributesCommand
        {
            get
            {
                // RelayCommand takes a plain action, so this async lambda runs the handler
                // synchronously up to its first await, which comes after the modal dialog closes.
                // The rest then continues on the UI thread after Execute has returned.
                return _changeDocumentAttributesCommand ??
                       (_changeDocumentAttributesCommand = new RelayCommand(async () =>
                           await OnChangeDocumentAttributes()));
            }
        }

        public RelayCommand ChangeNotesCommand
        {
            get
            {
                return _changeNotesCommand ??
                       (_changeNotesCommand = new RelayCommand(async () => await OnChangeNotes()));
            }
        }

        public RelayCommand CreateNewCollectionCommand
        {
            get
            {
                if (_createNewCollectionCommand == null)
                {
                    _createNewCollectionCommand = new RelayCommand(OnCreateNewCollection);
                }

                return _createNewCollectionCommand;
            }
        }

        public RelayCommand EmptyDocumentsListCommand
        {
            get
            {
                if (_emptyDocumentsListCommand == null)
                {
                    _emptyDocumentsListCommand = new RelayCommand(OnEmptyDocumentsList);
                }

                return _emptyDocumentsListCommand;
            }
        }

        public RelayCommand ExportDocumentsCommand
        {
            get
            {
                if (_exportDocumentsCommand == null)
                {
                    _exportDocumentsCommand = new RelayCommand(OnExportDocuments);
                }

                return _exportDocumentsCommand;
            }
        }

        public RelayCommand ImportDocumentsFromDasPrintsFolderCommand
        {
            get
            {
                if (_importDocumentsFromDasPrintsFolderCommand == null)
                {
                    _importDocumentsFromDasPrintsFolderCommand = new RelayCommand(OnImportDocumentsFromDasPrintsFolder);
                }

                return _importDocumentsFromDasPrintsFolderCommand;
            }
        }

        public RelayCommand ImportDocumentsFromXdPrintsFolderCommand
        {
            get
            {
                if (_importDocumentsFromXdPrintsFolderCommand == null)
                {
                    _importDocumentsFromXdPrintsFolderCommand =
                        new RelayCommand(OnImportDocumentsFromXdPrintsFolder);
                }

                return _importDocumentsFromXdPrintsFolderCommand;
            }
        }

        public RelayCommand ManageCollectionsCommand
        {
            get
            {
                if (_manageCollectionsCommand == null)
                {
                    _manageCollectionsCommand = new RelayCommand(OnManageCollections);
                }

                return _manageCollectionsCommand;
            }
        }

        public RelayCommand PrintDocumentCommand
        {
            get
            {
                // Uses the same async wrapping as ChangeDocumentAttributesCommand; the print
                // awaited inside OnPrintDocument and its result box finish after Execute has
                // returned.
                return _printDocumentCommand ??
                       (_printDocumentCommand = new RelayCommand(async () => await OnPrintDocument()));
            }
        }

        public RelayCommand SaveDocumentCommand
        {
            get
            {
                if (_saveDocumentCommand == null)
                {
                    _saveDocumentCommand = new RelayCommand(OnSaveDocument);
                }

                return _saveDocumentCommand;
            }
        }

        public RelayCommand SelectAndImportDocumentsFromAlternativeFolderCommand
        {
            get
            {
                if (_selectAndImportDocumentsFromAlternativeFolderCommand == null)
                {
                    _selectAndImportDocumentsFromAlternativeFolderCommand =
                        new RelayCommand(OnSelectAndImportDocumentsFromAlternativeFolder);
                }

                return _selectAndImportDocumentsFromAlternativeFolderCommand;
            }
        }

        public RelayCommand SelectCollectionTabCommand
        {
            get
            {
                if (_selectCollectionTabCommand == null)
                {
                    _selectCollectionTabCommand = new RelayCommand(OnSelectCollectionTab);
                }

                return _selectCollectionTabCommand;
            }
        }

        public RelayCommand SelectSingleDocumentTabCommand
        {
            get
            {
                if (_selectSingleDocumentTabCommand == null)
                {
                    _selectSingleDocumentTabCommand = new RelayCommand(OnSelectSingleDocumentTab);
                }

                return _selectSingleDocumentTabCommand;
            }
        }

        public RelayCommand SelectTransferDocumentsTabCommand
        {
            get
            {
                if (_selectTransferDocumentsTabCommand == null)
                {
                    _selectTransferDocumentsTabCommand = new RelayCommand(OnSelectTransferDocumentsTab);
                }

                return _selectTransferDocumentsTabCommand;
            }
        }

        public RelayCommand SelectUploadTabCommand
        {
            get
            {
                if (_selectUploadTabCommand == null)
                {
                    _selectUploadTabCommand = new RelayCommand(OnSelectUploadTab);
                }

                return _selectUploadTabCommand;
            }
        }

        public RelayCommand ShowUploadErrorCommand
        {
            get
            {
                if (_showUploadErrorCommand == null)
                {
                    _showUploadErrorCommand = new RelayCommand(OnShowUploadError);
                }

                return _showUploadErrorCommand;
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

        public RelayCommand UploadSelectedDocumentsCommand
        {
            get
            {
                if (_uploadSelectedDocumentsCommand == null)
                {
                    _uploadSelectedDocumentsCommand = new RelayCommand(OnUploadDocument);
                }

                return _uploadSelectedDocumentsCommand;
            }
        }

        /// <summary>
        /// Static because it uses only resources; OnShowUploadError shows it when the selected
        /// document has no incidents.
        /// </summary>
        private static void ShowInfoBox()
        {
            Logger.Info($"Show SimpleMessageBoxView with message (MessageBox_NoErrorSolvingNeeded) {Resources.MessageBox_NoErrorSolvingNeeded}");
            var messageBoxVm = new SimpleMessageBoxViewModel(Resources.MessageBox_NoErrorSolvingNeeded,
                SimpleMessageBoxType.Info, Resources.Btn_Ok);
            var simpleMessageBoxView = new SimpleMessageBoxView
            {
                DataContext = messageBoxVm
            };
            simpleMessageBoxView.ShowDialog();
        }

        /// <summary>
        /// Walks sourcePath and all its subfolders for *.pdf files and wraps each one in a
        /// TransferDocumentViewModel that shares this view model's document service and settings.
        /// EnumerateFiles is lazy, so an error raised part way through, such as a subfolder that
        /// cannot be read, keeps the files already added and then shows the error box. A missing or
        /// null path ends in the same error box. The count is logged and a change notification is
        /// raised in both outcomes.
        /// </summary>
        private void AddDocumentsToQueue(string sourcePath)
        {
            Logger.Info($"AddDocumentsToQueue from source path: {sourcePath}");
            try
            {
                foreach (var filename in Directory.EnumerateFiles(sourcePath, "*.pdf",
                    SearchOption.AllDirectories))
                {
                    var fileInfo = new FileInfo(filename);
                    // Each entry takes the file's own name, creation time and full path, plus the
                    // value GetFinForDocument derives from the same FileInfo.
                    var transferDocument = new TransferDocumentViewModel(new TransferFileModel(fileInfo.Name,
                        TransferDocumentHelper.GetFinForDocument(fileInfo),
                        fileInfo.CreationTime, fileInfo.FullName, fileInfo.FullName), _documentService, _userSettings);
                    TransferDocumentsQueue.Add(transferDocument);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while finding and adding files to transfer queue: " + ex.Message);
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_CouldNotAddFilesToTransferQueue) " +
                            Resources.MessageBox_CouldNotAddFilesToTransferQueue);
                resultHelper.ShowErrorMessageBox(
                    string.Format(Resources.MessageBox_CouldNotAddFilesToTransferQueue, ex.Message));
            }

            Logger.Info($"TransferDocumentsQueue contains: {TransferDocumentsQueue.Count} elements.");
            // The ObservableCollection already notifies on each Add; this extra notification makes
            // bindings to the property itself read it again.
            RaisePropertyChanged(() => TransferDocumentsQueue);
        }

        /// <summary>
        /// Returns true, after showing an error box, when the calling command must stop. That
        /// happens when no document is selected, or when the selected one is not in
        /// DocumentsForPrintAndSaveAndUpload, and both cases show the same message. Callers return
        /// immediately on true and may then use SelectedDocument without a null check.
        /// </summary>
        private bool CheckAndHandleNoFileSelected()
        {
            if (MainViewModelProxy.SelectedDocument == null)
            {
                Logger.Info($"ShowErrorMessageBox with message (MessageBox_NoPDFSelected) {Resources.MessageBox_NoPDFSelected}");
                var resultHelper = new ShowResultHelper();
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_NoPDFSelected);
                return true;
            }

            // A document can be selected without belonging to this list, so being selected is not
            // enough on its own.
            if (!MainViewModelProxy.DocumentListsViewModel.DocumentsForPrintAndSaveAndUpload.Contains(MainViewModelProxy
                .SelectedDocument))
            {
                Logger.Info($"ShowErrorMessageBox with message (MessageBox_NoPDFSelected) {Resources.MessageBox_NoPDFSelected}");
                var resultHelper = new ShowResultHelper();
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_NoPDFSelected);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same contract as CheckAndHandleNoFileSelected: true means an error box was
        /// shown and the caller should stop.
        /// </summary>
        private bool NoCloudServiceSelected()
        {
            if (_userSettings.CurrentSettings.CloudService == CloudService.None)
            {
                Logger.Info($"ShowErrorMessageBox with message (MessageBox_NoCloudServiceSelected) {Resources.MessageBox_NoCloudServiceSelected}");
                var resultHelper = new ShowResultHelper();
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_NoCloudServiceSelected);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the selected document to the selected collection. If the document is already in it,
        /// the user is asked first: option one or Cancel leaves the collection unchanged, while
        /// option two adds the same document a second time. After a successful add, the document's
        /// Collected method runs and a success box names both the collection and the document.
        /// </summary>
        private void OnAddSelectedDocumentToCollection()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            if (MainViewModelProxy.SelectedCollection != null)
            {
                // An empty collection never prompts, because the count test is false before
                // Contains is reached.
                if (MainViewModelProxy.SelectedCollection.BaseFileViewModels.Count > 0 &&
                    MainViewModelProxy.SelectedCollection.BaseFileViewModels.Contains(MainViewModelProxy
                        .SelectedDocument))
                {
                    var optionsViewModel = new CustomOptionPromptViewModel
                    {
                        OptionOneButtonLabel = Resources.Btn_AddAgainNo,
                        OptionTwoButtonLabel = Resources.Btn_AddAgainYes,
                        Question = Resources.Label_AddDocumentAgain,
                        WindowHeader = Resources.Title_AddDocumentAgain
                    };

                    var optionsView = new CustomOptionPromptView();
                    optionsView.SetViewModel(optionsViewModel);
                    try
                    {
                        // SingleOrDefault throws when more than one window reports IsActive, and
                        // that case falls back to the main window. When no window is active, Owner
                        // is set to null.
                        optionsView.Owner = Application.Current.Windows.Cast<Window>()
                            .SingleOrDefault(x => x.IsActive);
                    }
                    catch (Exception)
                    {
                        optionsView.Owner = Application.Current.MainWindow;
                    }

                    optionsView.ShowDialog();
                    // Only OptionTwo reaches the add below; every other result returns here.
                    if (optionsView.Result == CustomOptionPromptResult.Cancel ||
                        optionsView.Result == CustomOptionPromptResult.OptionOne)
                    {
                        return;
                    }
                }

                // Any exception from adding, from Collected, or from formatting the messages shows
                // the collection update error with the exception text instead of the success box.
                try
                {
                    MainViewModelProxy.SelectedCollection.BaseFileViewModels.Add(MainViewModelProxy.SelectedDocument);
                    MainViewModelProxy.SelectedDocument.Collected();
                    Logger.Info("ShowSuccessMessageBox with message (MessageBox_DocumentAddedSuccessfully) " + 
                                string.Format(Resources.MessageBox_DocumentAddedSuccessfully,
                                    MainViewModelProxy.SelectedCollection.DisplayName, MainViewModelProxy.SelectedDocument.DisplayName));
                    var resultHelper = new ShowResultHelper();
                    resultHelper.ShowSuccessMessageBox(
                        string.Format(Resources.MessageBox_DocumentAddedSuccessfully,
                            MainViewModelProxy.SelectedCollection.DisplayName,
                            MainViewModelProxy.SelectedDocument.DisplayName));
                }
                catch (Exception ex)
                {
                    Logger.Error("ShowSuccessMessageBox with message (MessageBox_CollectionUpdateError)", ex);
                    var resultHelper = new ShowResultHelper();
                    resultHelper.ShowErrorMessageBox(string.Format(Resources.MessageBox_CollectionUpdateError,
                        ex.Message));
                }
            }
            else
            {
                // With no collection selected, nothing is added and only the error box is shown.
                Logger.Info($"ShowErrorMessageBox with message (MessageBox_DocumentAddedError) {Resources.MessageBox_DocumentAddedError}");
                var resultHelper = new ShowResultHelper();
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_DocumentAddedError);
            }
        }

        /// <summary>
        /// Opens the notes dialog seeded with the file name and the current note. Only a true
        /// dialog result applies the change. The note update is awaited first, then the document is
        /// queued for upload when auto-upload is on, and it is queued for saving in every confirmed
        /// case. A false or null result leaves the document untouched.
        /// </summary>
        private async Task OnChangeNotes()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            var viewModel = new NotesViewModel(MainViewModelProxy.SelectedDocument.Filename,
                MainViewModelProxy.SelectedDocument.Note);
            var view = new NotesView(viewModel);
            Logger.Trace("Going to show dialog 'NotesView'.");
            if (view.ShowDialog() == true)
            {
                // The queue calls below run only after this update completes; if it throws,
                // nothing is queued.
                await MainViewModelProxy.SelectedDocument.UpdateDocumentNotes(viewModel.Note);

                if (_userSettings.CurrentSettings.IsAutoUploadReceivedDocument)
                {
                    Logger.Trace($"The document {MainViewModelProxy.SelectedDocument.Filename} will be queued for upload after closing dialog 'NotesView' due to enabled 'IsAutoUploadReceivedDocument' setting.");
                    MainViewModelProxy.SelectedDocument.EnqueueToUpload();
                }

                Logger.Trace($"The document {MainViewModelProxy.SelectedDocument.Filename} will be queued for saving after closing dialog 'NotesView'.");
                MainViewModelProxy.SelectedDocument.EnqueueToSave();
            }
            else
            {
                Logger.Trace("User chose to leave the dialog 'NotesView' and to discard changes to the note.");
            }
        }

        /// <summary>
        /// Follows the same flow as OnChangeNotes. The dialog receives order number, vehicle id,
        /// dealer code and user input plus the received, saved, printed and upload dates, but only
        /// those four editable values are written back.
        /// </summary>
        private async Task OnChangeDocumentAttributes()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            var viewModel = new DocumentAttributesViewModel(_requiredDocumentMetaDataInspector,
                MainViewModelProxy.SelectedDocument.Filename,
                MainViewModelProxy.SelectedDocument.OrderNumber,
                MainViewModelProxy.SelectedDocument.VehicleId,
                MainViewModelProxy.SelectedDocument.DealerCode,
                MainViewModelProxy.SelectedDocument.UserInput,
                MainViewModelProxy.SelectedDocument.ReceivedDate,
                MainViewModelProxy.SelectedDocument.SavedDate,
                MainViewModelProxy.SelectedDocument.PrintedDate,
                MainViewModelProxy.SelectedDocument.UploadDate);
            var view = new DocumentAttributesView(viewModel);
            Logger.Trace("Going to show dialog 'DocumentAttributesView'.");
            if (view.ShowDialog() == true)
            {
                // As with notes, upload and save are queued only after this awaited update has
                // completed.
                await MainViewModelProxy.SelectedDocument.UpdateDocumentAttributes(viewModel.OrderNumber,
                    viewModel.VehicleId, viewModel.DealerCode, viewModel.UserInput);

                if (_userSettings.CurrentSettings.IsAutoUploadReceivedDocument)
                {
                    Logger.Trace($"The document {MainViewModelProxy.SelectedDocument.Filename} will be queued for upload after closing dialog 'DocumentAttributesView' due to enabled 'IsAutoUploadReceivedDocument' setting.");
                    MainViewModelProxy.SelectedDocument.EnqueueToUpload();
                }

                Logger.Trace($"The document {MainViewModelProxy.SelectedDocument.Filename} will be queued for saving after closing dialog 'DocumentAttributesView'.");
                MainViewModelProxy.SelectedDocument.EnqueueToSave();
            }
            else
            {
                Logger.Trace("User chose to leave the dialog 'DocumentAttributesView' and to discard changes.");
            }
        }

        /// <summary>
        /// Delegates creation to CollectionHelper, which works on the same proxy, folder
        /// operations, settings and collection service. On success the new collection is inserted
        /// at index 0 of Collections and becomes the selected one, so it appears first in the list.
        /// </summary>
        private void OnCreateNewCollection()
        {
            var collectionHelper = new CollectionHelper(MainViewModelProxy, _folderOperations,
                _userSettings, _collectionService);
            var operationResultProxy = collectionHelper.CreateNewCollection();
            // Cancel ends the command without touching the collection list or raising a
            // notification.
            if (operationResultProxy.HelperOperationResult.Equals(HelperOperationResults.Cancel))
            {
                return;
            }

            // SpecialCharsReplaced adds a notice and continues, so a collection created with
            // replacements still goes through the success branch below.
            if (operationResultProxy.HelperOperationResult.Equals(HelperOperationResults.SpecialCharsReplaced))
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowSuccessMessageBox with message (MessageBox_CollectionCreatedSuccessfulWithReplacements) " +
                            Resources.MessageBox_CollectionCreatedSuccessfulWithReplacements);
                resultHelper.ShowSuccessMessageBox(Resources.MessageBox_CollectionCreatedSuccessfulWithReplacements);
            }

            if (operationResultProxy.Success)
            {
                MainViewModelProxy.Collections.Insert(0, operationResultProxy.Result);
                MainViewModelProxy.SelectedCollection = operationResultProxy.Result;
            }
            else
            {
                // Failure shows the helper's own error text; the collection list is left as it
                // was.
                new ShowResultHelper().ShowErrorMessageBox(operationResultProxy.ErrorMessage);
            }

            // Runs for every result except Cancel, including failures, so the collection
            // bindings refresh.
            MainViewModelProxy.RaisePropertyChangedOnCollection();
        }

        /// <summary>
        /// Clears only the in-memory queue; the files on disk are not touched.
        /// </summary>
        private void OnEmptyDocumentsList()
        {
            TransferDocumentsQueue.Clear();
            RaisePropertyChanged(() => TransferDocumentsQueue);
        }

        /// <summary>
        /// Passes a snapshot list of the queue to the export dialog, so items added or removed
        /// afterwards do not change what the dialog holds, although the TransferDocumentViewModel
        /// objects themselves are shared. Cleanup runs after the modal dialog closes, whatever the
        /// user chose there. A null or empty queue shows an error box instead.
        /// </summary>
        private void OnExportDocuments()
        {
            Logger.Debug("User chose to export documents.");

            if (TransferDocumentsQueue != null && TransferDocumentsQueue.Any())
            {
                var viewModel = new ExportOptionsViewModel(_folderOperations, TransferDocumentsQueue.ToList());
                var view = new ExportOptionsView
                {
                    DataContext = viewModel
                };
                view.ShowDialog();
                viewModel.Cleanup();
            }
            else
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_TransferDocumentsQueueIsEmpty) " +
                            Resources.MessageBox_TransferDocumentsQueueIsEmpty);
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_TransferDocumentsQueueIsEmpty);
            }
        }

        /// <summary>
        /// Imports from the path stored in application settings without checking it first, so a
        /// missing folder ends in the error box from AddDocumentsToQueue.
        /// </summary>
        private void OnImportDocumentsFromDasPrintsFolder()
        {
            AddDocumentsToQueue(Settings.Default.DasDiagnosisDocumentsPath);
        }

        /// <summary>
        /// Same as the Das import, but reading ElveLinDocumentsPath.
        /// </summary>
        private void OnImportDocumentsFromXdPrintsFolder()
        {
            AddDocumentsToQueue(Settings.Default.ElveLinDocumentsPath);
        }

        /// <summary>
        /// Takes one of three paths. With a collection selected, it opens the edit view directly.
        /// With no selection but a non-empty collection list, it first shows the selection view and
        /// opens the edit view only if that view returns true. With no collections, it shows an
        /// error box. Each dialog is owned by the active window, falling back to the main window
        /// when that lookup throws.
        /// </summary>
        private void OnManageCollections()
        {
            if (MainViewModelProxy.SelectedCollection != null)
            {
                var collectionViewEdit = new CollectionPdfDocumentEditView(MainViewModelProxy,
                    _userSettings, _installedPrintersService, _folderOperations, _fileOperations, _collectionService);
                try
                {
                    collectionViewEdit.Owner = Application.Current.Windows.Cast<Window>()
                        .SingleOrDefault(x => x.IsActive);
                }
                catch (Exception)
                {
                    collectionViewEdit.Owner = Application.Current.MainWindow;
                }

                collectionViewEdit.ShowDialog();
                // Returning here keeps the selection view from opening after editing an already
                // selected collection.
                return;
            }

            if (MainViewModelProxy.Collections != null && MainViewModelProxy.Collections.Any())
            {
                var collectionView = new CollectionSelectionView(_toolTipService, MainViewModelProxy,
                    _userSettings, _installedPrintersService, _folderOperations,
                    _fileOperations, _collectionService);
                try
                {
                    collectionView.Owner = Application.Current.Windows.Cast<Window>()
                        .SingleOrDefault(x => x.IsActive);
                }
                catch (Exception)
                {
                    collectionView.Owner = Application.Current.MainWindow;
                }

                // A false or null result from the selection view ends the command without opening
                // the editor.
                if (collectionView.ShowDialog() == true)
                {
                    var collectionViewEdit = new CollectionPdfDocumentEditView(MainViewModelProxy, _userSettings,
                        _installedPrintersService, _folderOperations, _fileOperations, _collectionService);
                    try
                    {
                        collectionViewEdit.Owner = Application.Current.Windows.Cast<Window>()
                            .SingleOrDefault(x => x.IsActive);
                    }
                    catch (Exception)
                    {
                        collectionViewEdit.Owner = Application.Current.MainWindow;
                    }

                    collectionViewEdit.ShowDialog();
                }
            }
            else
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_CollectionListEmpty) " +
                            Resources.MessageBox_CollectionListEmpty);
                // The extra arguments null, false and 4 are passed to ShowErrorMessageBox as they
                // stand.
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_CollectionListEmpty, null, false, 4d);
            }
        }

        /// <summary>
        /// Guards on selection and printer status, then awaits the document's own Print. Success is
        /// reported only when Success is true and ErrorMessage is blank; a true Success carrying a
        /// non-blank message goes to the error branch and shows that message.
        /// </summary>
        private async Task OnPrintDocument()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            // SelectedPrinterStatus reflects the last printer event, so no fresh printer check
            // happens at this point.
            if (!SelectedPrinterStatus)
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_SelectedPrinterNotAvailable) " +
                            Resources.MessageBox_SelectedPrinterNotAvailable);
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_SelectedPrinterNotAvailable);
                return;
            }

            var operationResultProxy = await MainViewModelProxy.SelectedDocument.Print();

            if (operationResultProxy.Success && string.IsNullOrWhiteSpace(operationResultProxy.ErrorMessage))
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowSuccessMessageBox with message (Resources.MessageBox_DocumentPrintedSuccessfully) " +
                            Resources.MessageBox_DocumentPrintedSuccessfully);
                resultHelper.ShowSuccessMessageBox(Resources.MessageBox_DocumentPrintedSuccessfully);
            }
            else
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (resultProxy.ErrorMessage) " +
                            operationResultProxy.ErrorMessage);
                resultHelper.ShowErrorMessageBox(operationResultProxy.ErrorMessage, null, false, 4d);
            }
        }

        /// <summary>
        /// Only queues the save; this handler reports no outcome.
        /// </summary>
        private void OnSaveDocument()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            MainViewModelProxy.SelectedDocument.EnqueueToSave();
        }

        /// <summary>
        /// Opens a single-selection folder picker; a cancelled dialog or a blank path imports
        /// nothing.
        /// </summary>
        private void OnSelectAndImportDocumentsFromAlternativeFolder()
        {
            var dlg = new CommonOpenFileDialog
            {
                AllowNonFileSystemItems = true,
                Multiselect = false,
                IsFolderPicker = true,
                Title = Resources.Label_ChooseSavePathInExplorer
            };
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                var folderPath = dlg.FileName;
                if (!string.IsNullOrEmpty(folderPath) && !string.IsNullOrWhiteSpace(folderPath))
                {
                    AddDocumentsToQueue(folderPath);
                }
            }
        }

        /// <summary>
        /// The tab handlers only set SelectedTab; nothing else changes.
        /// </summary>
        private void OnSelectCollectionTab()
        {
            SelectedTab = 1;
        }

        private void OnSelectSingleDocumentTab()
        {
            SelectedTab = 0;
        }

        private void OnSelectTransferDocumentsTab()
        {
            SelectedTab = 2;
        }

        private void OnSelectUploadTab()
        {
            SelectedTab = 3;
        }

        /// <summary>
        /// Shows the incidents of the selected document when there is at least one; a null or empty
        /// incident list shows the info box instead.
        /// </summary>
        private void OnShowUploadError()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            if (MainViewModelProxy.SelectedDocument.Incidents != null &&
                MainViewModelProxy.SelectedDocument.Incidents.Count > 0)
            {
                var viewModel = new IncidentsViewModel(MainViewModelProxy.SelectedDocument.Incidents);
                var view = new IncidentsView();
                view.SetViewModel(viewModel);
                view.ShowDialog();
            }
            else
            {
                ShowInfoBox();
            }
        }

        /// <summary>
        /// Like OnExportDocuments, hands a snapshot of the queue to a modal dialog, here together
        /// with the proxy and the settings. An empty or null queue shows the same error box as
        /// export.
        /// </summary>
        private void OnTransferDocuments()
        {
            Logger.Debug("User chose to transfer documents.");

            if (TransferDocumentsQueue != null && TransferDocumentsQueue.Any())
            {
                var viewModel = new TransferOptionsViewModel(TransferDocumentsQueue.ToList(), MainViewModelProxy,
                    _userSettings);
                var view = new TransferOptionsView
                {
                    DataContext = viewModel
                };
                view.ShowDialog();
            }
            else
            {
                var resultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_TransferDocumentsQueueIsEmpty) " +
                            Resources.MessageBox_TransferDocumentsQueueIsEmpty);
                resultHelper.ShowErrorMessageBox(Resources.MessageBox_TransferDocumentsQueueIsEmpty);
            }
        }

        /// <summary>
        /// Runs the selection guard before the cloud service guard, so with neither set the user
        /// sees only the missing-document error. When both pass, the selected document is queued
        /// for upload.
        /// </summary>
        private void OnUploadDocument()
        {
            if (CheckAndHandleNoFileSelected())
            {
                return;
            }

            if (NoCloudServiceSelected())
            {
                return;
            }

            MainViewModelProxy.SelectedDocument.EnqueueToUpload();
        }
    }
}
