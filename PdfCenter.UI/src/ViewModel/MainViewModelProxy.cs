/*
 * Connects application-service events to the main window's view-model state and to user
 * notifications. At construction it loads every file from the application service, wraps each one
 * in a BaseFileViewModel, builds the collections and document lists, selects the first document,
 * and only then subscribes to service events and the authentication message. Each event handler
 * queues its work on the WPF dispatcher. New database entries are added to the lists and may be
 * printed, denied entries either prompt the user or are moved aside, save and upload results
 * become balloon tips, and printer-setting mismatches raise a modal prompt. The logged-in user id
 * is shared between the authentication message and the upload tooltip, and a flag keeps a single
 * mismatch prompt pending at a time.
 */
using Common.Logging;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.ApplicationServices;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Cloud.UploadQueueServices;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.SaveToDiskQueueServices;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.Platform;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using PdfCenter.Infrastructure.SingleSignOn.Messages;
using PdfCenter.UI.Base;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Enums;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.Messages;
using PdfCenter.UI.View.Modal.Prompt;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// Exposes the selected collection, the selected document and the document lists to views, and
    /// raises property-change notifications through Notifier.
    /// </summary>
    public class MainViewModelProxy : Notifier, IMainViewModelProxy
    {
        /// <summary>
        /// Error code passed to ContactSupportService whenever a save or upload balloon reports a
        /// notes exception.
        /// </summary>
        private const string ErrorCodeForNotesException = "ErrorCode: PC5101E";

        /// <summary>
        /// GetCurrentMethod runs inside the static initializer, so the logger is named after this
        /// class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IApplicationService _applicationService;
        private readonly IDefaultPrinter _defaultPrinter;
        private readonly IPlatformInformationService _platformInformationService;
        private readonly IAuthenticatedUserInfoClient _authenticatedUserInfoClient;
        private readonly ICollectionService _collectionService;
        private readonly IFileRepository _fileRepository;

        /// <summary>
        /// Created in the constructor rather than injected; every BaseFileViewModel built here
        /// receives this one instance.
        /// </summary>
        private readonly DocumentService _documentService;

        private readonly ISaveToDiskEnqueueService _saveToDiskEnqueueService;

        private readonly IToolTipService _toolTipService;
        private readonly IUploadEnqueueService _uploadEnqueueService;

        private CollectionViewModel _selectedCollection;
        private BaseFileViewModel _selectedDocument;

        /// <summary>
        /// Set while a printer-mismatch prompt is queued or open, so further mismatch events are
        /// dropped instead of stacking dialogs. It is cleared once the prompt and any setting
        /// update have finished.
        /// </summary>
        private bool _skipEventHandlingOnDefaultPrinterSettingMismatchFound;

        /// <summary>
        /// Filled by OnAuthenticated or, lazily, by AssembleFileUploadedTooltip; it stays null
        /// until one of them succeeds.
        /// </summary>
        private string _loggedInUserId;

        public MainViewModelProxy(
            IApplicationService applicationService,
            UserSettingsSingleton userSettingsSingleton,
            IUploadEnqueueService uploadEnqueueService,
            ISaveToDiskEnqueueService saveToDiskEnqueueService,
            IToolTipService toolTipService,
            IDefaultPrinter defaultPrinter,
            IFolderOperations folderOperations,
            IFileOperationHelper fileOperations,
            IPlatformInformationService platformInformationService,
            IAuthenticatedUserInfoClient authenticatedUserInfoClient,
            ICollectionService collectionService,
            IDocumentCombineService documentCombineService,
            IFileRepository fileRepository)
        {
            UserSettingsSingleton = userSettingsSingleton;
            _applicationService = applicationService;

            _uploadEnqueueService = uploadEnqueueService;
            _saveToDiskEnqueueService = saveToDiskEnqueueService;
            _toolTipService = toolTipService;
            _defaultPrinter = defaultPrinter;
            _platformInformationService = platformInformationService;
            _authenticatedUserInfoClient = authenticatedUserInfoClient;
            _collectionService = collectionService;
            _fileRepository = fileRepository;

            // DocumentService must exist before InitializeDocumentsList runs, because each
            // BaseFileViewModel built there receives it.
            _documentService = new DocumentService(folderOperations, fileOperations, userSettingsSingleton, documentCombineService);

            // InitializeDocumentsList also fills Collections and SelectedCollection as a side
            // effect, so the lists and the collections share the same view-model instances.
            DocumentListsViewModel = new DocumentListsViewModel(InitializeDocumentsList());
            // Must run after DocumentListsViewModel is assigned, because it reads
            // DocumentsForPrintAndSaveAndUpload from it.
            SetSelectedDocumentToFirstAvailable();

            // Events are subscribed only after the lists exist, so a handler that calls
            // DocumentListsViewModel.Add never finds it null.
            _applicationService.DocumentEntryCreatedInDatabase += Handle_ApplicationService_DocumentEntryCreatedInDatabase;
            _applicationService.DocumentEntryDeniedInDatabase += Handle_ApplicationService_DocumentEntryDeniedInDatabase;
            _applicationService.FileSavedSuccessfully += Handle_ApplicationService_FileSavedSuccessfully;
            _applicationService.FileUploadedSuccessfully += Handle_ApplicationService_FileUploadedSuccessfully;

            _applicationService.DefaultPrinterSettingMismatchFound += Handle_ApplicationService_DefaultPrinterSettingMismatchFound;
            // Registers with the default MvvmLight messenger, so the user id can arrive at any
            // time after construction.
            Messenger.Default.Register<OnAuthenticatedMessage>(this, OnAuthenticated);
        }

        private void OnAuthenticated(OnAuthenticatedMessage message)
        {
            Logger.Info("Authenticated message received.");
            // Overwrites any id cached earlier by AssembleFileUploadedTooltip.
            _loggedInUserId = message.AuthenticatedUser.UserId;
        }

        /// <summary>
        /// Assigned only in InitializeCollections, and this private setter raises no change event;
        /// RaisePropertyChangedOnCollection is the way bindings get notified.
        /// </summary>
        public ObservableCollection<CollectionViewModel> Collections { get; private set; }

        public DocumentListsViewModel DocumentListsViewModel { get; }

        public CollectionViewModel SelectedCollection
        {
            get => _selectedCollection;
            set
            {
                // The value is stored and notified before the null check, so a null selection
                // still raises PropertyChanged.
                _selectedCollection = value;
                RaisePropertyChanged(() => SelectedCollection);
#pragma warning disable CA1062 // Validate arguments of public methods
                if (SelectedCollection != null)
                {
                    Logger.Debug($"(Proxy) SelectedCollection: {SelectedCollection.DisplayName}");
                }
#pragma warning restore CA1062 // Validate arguments of public methods
            }
        }

        public BaseFileViewModel SelectedDocument
        {
            get => _selectedDocument;
            set
            {
                _selectedDocument = value;
                RaisePropertyChanged(() => SelectedDocument);
                if (value != null)
                {
                    Logger.Debug($"(Proxy) SelectedDocument: {SelectedDocument.DisplayName}");
                }
                else
                {
                    Logger.Debug("(Proxy) SelectedDocument: null");
                }
            }
        }

        public UserSettingsSingleton UserSettingsSingleton { get; }

        public void RaisePropertyChangedOnCollection()
        {
            // Raises a change for Collections without reassigning it, so bindings re-read the same
            // instance.
            RaisePropertyChanged(() => Collections);
        }

        public void RaisePropertyChangedOnUpdatedDocuments()
        {
            // Only SelectedDocument is announced; the document lists themselves are not
            // re-notified here.
            RaisePropertyChanged(() => SelectedDocument);
        }

        public void SetSelectedDocumentToFirstAvailable()
        {
            // FirstOrDefault yields null when the list is empty, which clears the selection and is
            // logged as null by the setter.
            var documents = DocumentListsViewModel.DocumentsForPrintAndSaveAndUpload.Cast<BaseFileViewModel>();
            SelectedDocument = documents.FirstOrDefault();
        }

        /// <summary>
        /// Shows a modal option prompt about the printer mismatch. On a pad device it offers one
        /// button and then opens the settings tab; on other devices the two buttons map to true or
        /// false for the diagnosis-printer default setting.
        /// </summary>
        private async Task AskUserOnPrinterSettingsMismatch()
        {
            var viewModel = new StandaloneCustomOptionPromptViewModel();
            viewModel.WindowHeader = Properties.Resources.Label_DefaultPrinterConflict;
            viewModel.ImageSource = "/PdfCenter.UI;component/Images/infobox_exclamation.png";
            viewModel.Color = "#fbe06d";
            // With Cancel hidden, the expected outcomes are the option buttons; any other result
            // passes through the switch without changing settings.
            viewModel.CancelButtonIsVisible = false;

            var isRunningOnIPad = _platformInformationService.DeviceIsAPad;
            if (isRunningOnIPad)
            {
                viewModel.Question = Properties.Resources.MessageBox_PrinterSettingsMismatchDueToMigration;
                viewModel.OptionOneButtonLabel = Properties.Resources.Btn_ConfigurePdfCenter;
            }
            else
            {
                // ComposeQuestion puts the application's own printer and the system-wide default
                // into the question text.
                viewModel.Question = ComposeQuestion();
                viewModel.OptionOneButtonLabel = Properties.Resources.Btn_ResetDiagnosisPdfPrinterAsDefaultPrinter;
                viewModel.OptionTwoButtonLabel = Properties.Resources.Btn_UnsetDiagnosisPdfPrinterAsDefaultPrinter;
            }

            var dialog = new StandaloneCustomOptionPromptView();
            dialog.SetViewModel(viewModel);
            dialog.Topmost = true;
            // ShowDialog blocks until the window closes, so dialog.Result is already set when it
            // is read below.
            dialog.ShowDialog();

            // On a pad the dialog result is not read: the window is always switched to the
            // settings tab and shown.
            if (isRunningOnIPad)
            {
                var msg = new TabSelectionRequiredMessage(WindowTab.SettingsTab);
                Logger.Debug("Sending message TabSelectionRequired to switch to settings tab.");
                Messenger.Default.Send(msg);
                Logger.Debug("Sending message ShowWindow to present PDF Center maximized.");
                Messenger.Default.Send(new ShowWindowMessage());
            }
            else
            {
                switch (dialog.Result)
                {
                    case CustomOptionPromptResult.Cancel:
                        break;
                    case CustomOptionPromptResult.OptionOne:
                        // OptionOne sets the diagnosis PDF printer as default again; OptionTwo
                        // unsets it.
                        await _applicationService.UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter(true);
                        break;
                    case CustomOptionPromptResult.OptionTwo:
                        await _applicationService.UpdateUserSettingSetDiagnosisPdfPrinterAsDefaultPrinter(false);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses SendToPrinterCheck to decide whether the new document is printed, printed in
        /// simulation or skipped, and reports problems as balloon tips. DateCheckImpossible and
        /// PrintingNotSelected reach the default branch, and nothing happens for them.
        /// </summary>
        private async Task CheckAndSendToPrinter(BaseFileViewModel newFileViewModel, bool? printOverwriteSetting)
        {
            var sendToPrinterCheck = SendToPrinterCheck(newFileViewModel, printOverwriteSetting);
            switch (sendToPrinterCheck)
            {
                case CheckResult.NoPaperPrinterSet:
                    // Hides any balloon already showing under this id before a new one is shown
                    // under the same id.
                    _toolTipService.HideBalloonTip("PDF-886699I");
                    Logger.Info($"ShowBalloonTip with message (Resources.MessageBox_NoPrinterSelected) {Properties.Resources.MessageBox_NoPrinterSelected} and action button.");
                    // The action button gets an argument string built from the assembly path
                    // followed by --show=settings.
                    var exePath = $"\"{AssemblyService.GetAssemblyPath()}\"";
                    var exeArgument = $"\"{exePath}\" --show=settings";
                    _toolTipService.ShowBalloonTipWithActionButton(
                        Properties.Resources.Label_Print,
                        Properties.Resources.MessageBox_NoPrinterSelected,
                        "message",
                        "PDF-886699I",
                        true,
                        Properties.Resources.Btn_UpdateSettingsNow,
                        exeArgument);
                    break;

                case CheckResult.DateCheckPassed:

                    // The print result is only checked for an error message; an empty or
                    // whitespace message counts as success and shows no balloon.
                    var resultProxy = await newFileViewModel.Print();

                    if (!string.IsNullOrWhiteSpace(resultProxy.ErrorMessage))
                    {
                        _toolTipService.HideBalloonTip("PDF-886699W");
                        Logger.Info($"ShowBalloonTip with message (resultProxy.ErrorMessage) {resultProxy.ErrorMessage} and action button.");

                        var exePathForConfigDialog = $"\"{AssemblyService.GetAssemblyPath()}\"";
                        var exeArgumentForConfigDialog = $"\"{exePathForConfigDialog}\" --show=settings";
                        _toolTipService.ShowBalloonTipWithActionButton(
                            Properties.Resources.Label_Print,
                            resultProxy.ErrorMessage,
                            "warning",
                            "PDF-886699W",
                            false,
                            Properties.Resources.Btn_UpdateSettingsNow,
                            exeArgumentForConfigDialog);
                    }
                    break;

                case CheckResult.DateCheckFailed:
                    Logger.Info("Document will be printed in simulation mode instead.");
                    // A document last written before installation is not sent to a printer;
                    // PrintWithoutPrinting is called instead, which the log calls simulation mode.
                    await newFileViewModel.PrintWithoutPrinting();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the save tooltip text from the output root, the relative subfolders joined with '
        /// * ', and the file name. Each step falls back to '-' or an empty string on any exception,
        /// so the tooltip is still shown.
        /// </summary>
        private string ComposeInfoMessage(FileSavedEventArgs e)
        {
            string filename;
            try
            {
                // If GetFileName throws, '-' is used as the file name, and that is also what the
                // Replace below removes.
                filename = Path.GetFileName(e.TargetPath);
            }
            catch (Exception)
            {
                filename = "-";
            }

            string folderSystem;
            try
            {
                // Strips the output root and the file name from the target path, which leaves the
                // relative folder with its separators. For example, root C:\Out and target
                // C:\Out\A\B\doc.pdf give \A\B\. A null TargetPath gives null, which skips the
                // trimming below.
                folderSystem = e.TargetPath?.Replace(UserSettingsSingleton.CurrentSettings.PdfOutputPath, string.Empty).Replace(filename, string.Empty);
            }
            catch (Exception)
            {
                folderSystem = string.Empty;
            }

            try
            {
                if (!string.IsNullOrEmpty(folderSystem))
                {
                    // Drops the first and last characters, which are the separators around the
                    // relative folder: \A\B\ becomes A\B. For a file directly in the root the
                    // remainder is a single '\', so the second Remove gets index -1, throws, and
                    // the catch sets '-'.
                    folderSystem = folderSystem.Remove(0, 1);
                    folderSystem = folderSystem.Remove(folderSystem.Length - 1, 1);
                    var parts = folderSystem.Split('\\');
                    if (parts.Any())
                    {
                        // Appends ' * ' after each part: A and B give 'A * B * '.
                        folderSystem = parts.Aggregate(string.Empty,
                            (current, part) => current + part + " * ");
                    }

                    // Trims the trailing marker: 'A * B * ' becomes 'A * B'.
                    folderSystem = folderSystem.TrimEnd('*', ' ');
                }
            }
            catch (Exception)
            {
                folderSystem = "-";
            }

            var message = new StringBuilder();
            // The text gives the output root, then the folder chain, then the current-document
            // label and the file name, with no trailing newline after the name.
            message
                .AppendLine(Properties.Resources.Label_CurrentSavePath)
                .AppendLine(UserSettingsSingleton.CurrentSettings.PdfOutputPath)
                .AppendLine()
                .AppendLine(Properties.Resources.Label_FolderSystem)
                .AppendLine(folderSystem)
                .AppendLine()
                .Append(Properties.Resources.GroupBoxHeader_CurrentDocument)
                .AppendLine(": ")
                .Append(filename);

            return message.ToString();
        }

        /// <summary>
        /// Fills the resource format string with OwnPrinter as {0} and SystemWide as {1}.
        /// </summary>
        private string ComposeQuestion()
        {
            return string.Format(
                Properties.Resources.MessageBox_PrinterSettingsMismatchError,
                _defaultPrinter.OwnPrinter,
                _defaultPrinter.SystemWide);
        }

        /// <summary>
        /// Drops further mismatch events until the queued prompt has finished. The flag is set
        /// before BeginInvoke, so events raised while the prompt waits on the dispatcher are
        /// already skipped.
        /// </summary>
        private void Handle_ApplicationService_DefaultPrinterSettingMismatchFound(object sender, EventArgs e)
        {
            if (_skipEventHandlingOnDefaultPrinterSettingMismatchFound)
            {
                return;
            }

            _skipEventHandlingOnDefaultPrinterSettingMismatchFound = true;

            Application.Current.Dispatcher?.BeginInvoke(new Action(async () =>
            {
                await AskUserOnPrinterSettingsMismatch();

                // Cleared only after the prompt and any awaited setting update have completed.
                _skipEventHandlingOnDefaultPrinterSettingMismatchFound = false;
            }));
        }

        /// <summary>
        /// On the dispatcher, wraps the new model in a BaseFileViewModel, adds it to the lists, and
        /// runs the print check with the event's print override.
        /// </summary>
        private void Handle_ApplicationService_DocumentEntryCreatedInDatabase(object sender, DocumentEntryCreatedInDatabaseEventArgs e)
        {
            Application.Current.Dispatcher?.BeginInvoke(new Action(async () =>
            {
                //wraps a BaseFileModel (already in an added state in either DocumentList)
                var newFileViewModel = new BaseFileViewModel(e.BaseFileModel, _documentService,
                    UserSettingsSingleton, _applicationService, _uploadEnqueueService, _saveToDiskEnqueueService);

                //"registers" the viewmodel with the corresponding fileList so it can be shown in a view
                DocumentListsViewModel.Add(newFileViewModel);

                // The document is added before the print check, so it stays in the lists whatever
                // the print outcome is.
                await CheckAndSendToPrinter(newFileViewModel, e.OverwritePrintSetting);
            }));
        }

        /// <summary>
        /// Handles a file the database refused. A recent file prompts the user to re-enqueue it or
        /// open troubleshooting. A file last written before installation, or whose date check
        /// fails, is moved to the zero-byte storage folder without a prompt.
        /// </summary>
        private void Handle_ApplicationService_DocumentEntryDeniedInDatabase(object sender, FileCopiedEventArgs e)
        {
            if (IsRecentFile(e.IncomingDocumentModel))
            {
                Application.Current.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    Logger.Info("Showing DataLossPromptView to inform user about 0 byte file.");
                    var dataLossPromptView = new DataLossPromptView(e.IncomingDocumentModel.Filename)
                    {
                        Topmost = true
                    };

                    dataLossPromptView.ShowDialog();

                    switch (dataLossPromptView.Result)
                    {
                        case CustomOptionPromptResult.OptionOne:
                            Logger.Info("User chose to enqueue the document again.");
                            // ForceEnqueue hands the same incoming document back to the file
                            // repository.
                            _fileRepository.ForceEnqueue(e.IncomingDocumentModel);
                            break;

                        case CustomOptionPromptResult.OptionTwo:
                            Logger.Info("User chose to open the trouble shooting tab.");
                            var msg = new TabSelectionRequiredMessage(WindowTab.TroubleshootingTab);
                            Logger.Debug("Sending message TabSelectionRequired to switch to trouble shooting tab.");
                            Messenger.Default.Send(msg);
                            Logger.Debug("Sending message ShowWindow to present PDF Center maximized.");
                            Messenger.Default.Send(new ShowWindowMessage());
                            break;

                        case CustomOptionPromptResult.Cancel:
                        default:
                            Logger.Info("User did not select any of the choices but closed the DataLossPromptView.");
                            break;
                    }
                }));
                // Returns so that a recent file is not also moved; the prompt itself runs later on
                // the dispatcher.
                return;
            }

            // Moves the source file into the configured internal storage for received zero-byte
            // files.
            FileOperations.MoveZeroByteFile(e.IncomingDocumentModel.SourcePath, Properties.Settings.Default.InternalStorageForReceivedZeroByteFiles);
        }

        /// <summary>
        /// Shows save balloons only when auto save and its tooltip setting are both on. The three
        /// checks are independent: with both the notes and IO flags set, both balloons appear, and
        /// with neither set, the success balloon appears.
        /// </summary>
        private void Handle_ApplicationService_FileSavedSuccessfully(object sender, FileSavedEventArgs e)
        {
            Application.Current.Dispatcher?.BeginInvoke(new Action(() =>
            {
                if (UserSettingsSingleton.CurrentSettings.IsAutoSaveReceivedDocument &&
                    UserSettingsSingleton.CurrentSettings.ShowTooltipOnAutoSaveReceivedDocument)
                {
                    var messageString = ComposeInfoMessage(e);

                    if (e.WithNotesException)
                    {
                        // Offsets the model id to form the balloon id, so Id 42 gives PDF-100042E;
                        // it is hidden first, so a repeat for the same document replaces its
                        // balloon.
                        var id = 100000 + e.Id;
                        var contactSupportService =
                            new ContactSupportService(Properties.Settings.Default.ContactSupportAppPath,
                                Properties.Settings.Default.ContactSupportComponentId,
                                ErrorCodeForNotesException);

                        Logger.Info("Showing tooltip with message (MessageBox_DocumentSavedWithNotesException) for ErrorCode: PC5101E.");
                        _toolTipService.HideBalloonTip($"PDF-{id}E");
                        _toolTipService.ShowBalloonTipWithSupportButton(
                            Properties.Resources.MessageBox_DocumentSavedWithNotesException,
                            messageString,
                            "error",
                            $"PDF-{id}E",
                            Properties.Resources.Label_Support,
                            contactSupportService);
                    }

                    if (e.WithIoException)
                    {
                        // An IO exception is reported as a warning that the document already
                        // exists; the duration setting is passed as text.
                        _toolTipService.ShowBalloonTip(
                            Properties.Resources.MessageBox_DocumentAlreadyExists,
                            messageString,
                            UserSettingsSingleton.CurrentSettings.TooltipOnAutoSaveReceivedDocumentDuration
                                .ToString(),
                            "warning",
                            string.Empty);
                    }

                    if (!e.WithIoException && !e.WithNotesException)
                    {
                        _toolTipService.ShowBalloonTip(
                            Properties.Resources.MessageBox_DocumentSavedSuccessfully,
                            messageString,
                            UserSettingsSingleton.CurrentSettings.TooltipOnAutoSaveReceivedDocumentDuration
                                .ToString(),
                            "message",
                            string.Empty);
                    }
                }
            }));
        }

        /// <summary>
        /// Follows the same pattern as the save handler, but the two cases exclude each other: a
        /// notes exception shows only the error balloon, otherwise only the uploaded balloon.
        /// </summary>
        private void Handle_ApplicationService_FileUploadedSuccessfully(object sender, BaseFileEventArgs e)
        {
            Application.Current.Dispatcher?.BeginInvoke(new Action(async () =>
            {
                if (UserSettingsSingleton.CurrentSettings.IsAutoUploadReceivedDocument &&
                    UserSettingsSingleton.CurrentSettings.ShowTooltipOnAutoUploadReceivedDocument)
                {
                    // Awaited inside the dispatcher action, because it may call the
                    // authenticated-user client when no user id is cached.
                    string messageString = await AssembleFileUploadedTooltip(e);

                    if (e.WithNotesException)
                    {
                        var id = 100000 + e.BaseFileModel.Id;
                        var contactSupportService =
                            new ContactSupportService(Properties.Settings.Default.ContactSupportAppPath,
                                Properties.Settings.Default.ContactSupportComponentId,
                                ErrorCodeForNotesException);

                        Logger.Info("Showing tooltip with message (MessageBox_DocumentSavedWithNotesException) for ErrorCode: PC5101E.");
                        _toolTipService.HideBalloonTip($"PDF-{id}E");
                        _toolTipService.ShowBalloonTipWithSupportButton(
                            Properties.Resources.MessageBox_DocumentUploadedWithNotesException,
                            messageString,
                            "error",
                            $"PDF-{id}E",
                            Properties.Resources.Label_Support,
                            contactSupportService);
                    }
                    else
                    {
                        _toolTipService.ShowBalloonTip(
                       Properties.Resources.MessageBox_DocumentUploaded,
                       messageString,
                       UserSettingsSingleton.CurrentSettings.TooltipOnAutoUploadReceivedDocumentDuration
                           .ToString(),
                       "message",
                       string.Empty);
                    }
                }
            }));
        }

        /// <summary>
        /// The text holds the file name, vehicle id and dealer code, each after a blank line,
        /// followed by the logged-in user when that is known.
        /// </summary>
        private async Task<string> AssembleFileUploadedTooltip(BaseFileEventArgs e)
        {
            var message = e.BaseFileModel.Filename;
            message += Environment.NewLine + Environment.NewLine + Properties.Resources.Label_VehicleId + ": " + e.BaseFileModel.VehicleId;
            message += Environment.NewLine + Environment.NewLine + Properties.Resources.Label_Dealer + ": " + e.BaseFileModel.DealerCode;

            // With no cached id, the client is asked once per call, and a success caches the id
            // for later calls. On failure the user line is left out and only a warning is logged.
            if (string.IsNullOrWhiteSpace(_loggedInUserId))
            {
                try
                {
                    var authenticatedUser = await _authenticatedUserInfoClient.GetAuthenticatedUser();
                    _loggedInUserId = authenticatedUser.UserId;

                    message += Environment.NewLine + Environment.NewLine + Properties.Resources.Label_CurrentlyLoggedInUser + ": " + _loggedInUserId;
                }
                catch (Exception exception)
                {
                    Logger.Warn("Could not retrieve user id although document was uploaded successfully", exception);
                }
            }
            else
            {
                message += Environment.NewLine + Environment.NewLine + Properties.Resources.Label_CurrentlyLoggedInUser + ": " + _loggedInUserId;
            }

            return message;
        }

        /// <summary>
        /// Loads collections from the internal collections storage, passing all file view models.
        /// An existing SelectedCollection is kept; otherwise the first collection is selected, or
        /// null if there are none.
        /// </summary>
        private void InitializeCollections(IEnumerable<BaseFileViewModel> allBaseFileViewModels)
        {
            Collections = _collectionService.GetCollections(Properties.Settings.Default.InternalStorageForCollections, allBaseFileViewModels);

            if (SelectedCollection == null)
            {
                SelectedCollection = Collections.FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads .Result, so the constructor blocks until AllFiles completes, and a failure there
        /// surfaces from the constructor as an AggregateException.
        /// </summary>
        private List<BaseFileViewModel> InitializeDocumentsList()
        {
            //initialize FileList with all FileViewModels from database
            var viewModels = _applicationService.AllFiles().Result.Select(baseFileModel => new BaseFileViewModel(baseFileModel, _documentService, UserSettingsSingleton, _applicationService, _uploadEnqueueService, _saveToDiskEnqueueService)).ToList();

            InitializeCollections(viewModels);

            foreach (var viewModel in viewModels)
            {
                Logger.Debug($"Add file to MainProxy allFilesInDatabase: {viewModel.Filename}");
            }

            return viewModels;
        }

        /// <summary>
        /// True means the user is prompted: the source file was written at or after installation.
        /// An older file, or any failure while reading the time, gives false and leads to
        /// MoveZeroByteFile.
        /// </summary>
        private bool IsRecentFile(IncomingDocumentModel model)
        {
            try
            {
                var sourceFileLastWriteDateTime = model.GetSourceFileLastWriteTime();
                var applicationInstallationDateTime = _platformInformationService.InstallationDate;

                if (sourceFileLastWriteDateTime < applicationInstallationDateTime)
                {
                    Logger.Info($"Check result: For this document NO message box is shown to reinstall nova driver. Reason: Document is too old. LastWriteTime is {sourceFileLastWriteDateTime} and Release was installed at {applicationInstallationDateTime}.");
                    return false;
                }

                Logger.Info("Check result: For this document a message box is shown to reinstall nova driver.");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Info("Check result: For this document NO message box is shown to reinstall nova driver. Reason: Unable to perform DateTime test.");
                return false;
            }
        }

        /// <summary>
        /// Checks run in order: printed state New and printing enabled, then a paper printer name,
        /// then the write time against the installation date. For example, a null override with
        /// auto print on goes on to the date check, while an override of false skips printing even
        /// with auto print on.
        /// </summary>
        private CheckResult SendToPrinterCheck(BaseFileViewModel newFileViewModel, bool? printOverwriteSetting)
        {
            if (newFileViewModel.PrintedState == PrintState.New && OptionsSetToPrint(UserSettingsSingleton.CurrentSettings.IsAutoPaperPrintReceivedDocument, printOverwriteSetting))
            {
                if (String.IsNullOrWhiteSpace(UserSettingsSingleton.CurrentSettings.DefaultPaperPrinter))
                {
                    return CheckResult.NoPaperPrinterSet;
                }

                try
                {
                    var sourceFileLastWriteDateTime = newFileViewModel.GetSourceFileLastWriteTime();
                    var applicationInstallationDateTime = _platformInformationService.InstallationDate;

                    // Equal timestamps pass; only files written strictly before installation fail.
                    if (sourceFileLastWriteDateTime < applicationInstallationDateTime)
                    {
                        Logger.Info($"Check result: Document will NOT be sent to printer. Reason: Document is too old. LastWriteTime is {sourceFileLastWriteDateTime} and Release was installed at {applicationInstallationDateTime}.");
                        return CheckResult.DateCheckFailed;
                    }
                    else
                    {
                        Logger.Info("Check result: Document will be sent to printer.");
                        return CheckResult.DateCheckPassed;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    Logger.Info($"Check result: Document will NOT be sent to printer. Reason: Unable to perform DateTime test.");
                    // An exception yields DateCheckImpossible, for which CheckAndSendToPrinter
                    // neither prints nor simulates.
                    return CheckResult.DateCheckImpossible;
                }
            }

            Logger.Info("Check result: Document will NOT be sent to printer. Reason: PrintedState is not New OR IsAutoPaperPrintReceivedDocument is disabled OR print setting overwrite is set to false.");
            return CheckResult.PrintingNotSelected;
        }
        /// <summary>
        /// A non-null override takes priority over the user setting, with true printing and false
        /// not; null falls back to IsAutoPaperPrintReceivedDocument.
        /// </summary>
        private bool OptionsSetToPrint(bool autoPaperPrintIsActivated, bool? printOverwriteSetting)
        {
            if (printOverwriteSetting != null)
            {
                return (bool)printOverwriteSetting;
            }

            return autoPaperPrintIsActivated;
        }
    }
}
