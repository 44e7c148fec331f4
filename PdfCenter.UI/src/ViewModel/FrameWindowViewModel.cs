/*
 * Implements the main frame window's view model. It builds the four tab view models, wires
 * messenger messages and service events, and shows the user's sign-in state in the header. The
 * constructor first loads the persisted application flags and creates the commands. It then
 * subscribes to every source, re-enqueues files left over from earlier runs, and hooks two shared
 * timers. Last, it starts an unawaited lookup of the signed-in user. On each quick-timer tick the
 * incoming, upload and save-to-disk queues are filled. The two runners then run only while their
 * status flags, which the cloud-status and output-path events keep updated, report okay. Upload
 * failures become balloon tips whose ids are reused, so a newer tip replaces an older one with the
 * same id.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    using Common.Logging;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    using PdfCenter.ApplicationServices;
    using PdfCenter.Domain;
    using PdfCenter.Domain.FileSystem;
    using PdfCenter.Domain.Model;
    using PdfCenter.Domain.Network;
    using PdfCenter.Domain.Queue;
    using PdfCenter.Infrastructure.Cloud.UploadQueueServices;
    using PdfCenter.Infrastructure.FS;
    using PdfCenter.Infrastructure.FS.ApplicationFlags;
    using PdfCenter.Infrastructure.FS.SaveToDiskQueueServices;
    using PdfCenter.Infrastructure.PortableDocuments;
    using PdfCenter.Infrastructure.Platform;
    using PdfCenter.Infrastructure.SingleSignOn;
    using PdfCenter.Infrastructure.SingleSignOn.Exceptions;
    using PdfCenter.Infrastructure.SingleSignOn.Messages;
    using PdfCenter.UI.DataObjects;
    using PdfCenter.UI.Helper;
    using PdfCenter.UI.Helper.Services;
    using PdfCenter.UI.Messages;
    using PdfCenter.UI.View.Modal.MessageBox;
    using PdfCenter.UI.View.Modal.Prompt;

    using Application = System.Windows.Application;

    /// <summary>
    /// The window's bindings read the header, tab and menu state held here, and event handlers on
    /// several services write it.
    /// </summary>
    public class FrameWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Used both to hide the previous balloon and to show the new one, so at most one
        /// insufficient-access tip is visible.
        /// </summary>
        private const string InsufficientAccessTooltipHideId = "PDF-700007W";

        /// <summary>
        /// Shared by HandleAuthenticationMissingForUpload, which replaces its tip, and
        /// OnLoginWithBrowser, which dismisses it when the user starts a login.
        /// </summary>
        private const string LoginNeededTooltipHideId = "PDF-900009W";

        /// <summary>
        /// The logger is named after the type that declares the current method, which is this
        /// class; the null-conditional covers GetCurrentMethod returning null.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Loaded once in the constructor. SettingsNoticed and HandleMigrationToPdfCenter then
        /// change this same instance and write it back through SaveApplicationFlags after each
        /// change.
        /// </summary>
        private readonly Infrastructure.FS.ApplicationFlags.ApplicationFlags _applicationFlags;

        private readonly IApplicationService _applicationService;

        private readonly IAuthenticatedUserInfoClient _authenticatedUserInfoClient;

        private readonly ILoginFromZeroService _loginFromZeroService;

        private readonly ILogoutService _logoutService;

        private readonly IRequiredUserDataHelper _requiredUserDataHelper;

        private readonly ISaveToDiskEnqueueService _saveToDiskEnqueueService;

        private readonly ISaveToDiskQueueRunner _saveToDiskQueueRunner;

        private readonly IApplicationFlagService _applicationFlagService;

        private readonly IToolTipService _toolTipService;

        private readonly IUploadEnqueueService _uploadEnqueueService;

        private readonly IUploadQueueRunner _uploadQueueRunner;

        private readonly UserSettingsSingleton _userSettingsSingleton;

        /// <summary>
        /// Backing field for the private AuthenticationInProgress, which the can-execute check of
        /// LoginWithBrowserCommand reads.
        /// </summary>
        private bool _authenticationInProgress;

        private bool _authenticationIsNeeded;

        /// <summary>
        /// Starts true, so the upload runner runs on ticks before any cloud status event has
        /// arrived. Four handlers set it, and the last event to fire wins.
        /// </summary>
        private bool _cloudServiceStatusIsOkay = true;

        private bool _dropDownMenuIsVisible;

        private string _iamFullName;

        private string _iamUserName;

        /// <summary>
        /// Starts true, so save-to-disk runs until the output path service reports the path
        /// invalid.
        /// </summary>
        private bool _pdfOutputPathStatusIsOkay = true;

        /// <summary>
        /// Index into MainNavigationViewModels. OnSelectedTabChanged and HandleMigrationToPdfCenter
        /// compare or cast it to Enums.WindowTab values.
        /// </summary>
        private int _selectedTabIndex;

        /// <summary>
        /// The constructor's order matters. Flags are loaded before anything reads SettingsNoticed,
        /// and handlers are attached before the startup re-enqueue calls. The IAM lookup starts
        /// last and finishes after the constructor returns.
        /// </summary>
        public FrameWindowViewModel(
            IApplicationFlagService applicationFlagService,
            IApplicationService applicationService,
            ICloudServiceStatusService cloudServiceStatusService,
            IFileOperationHelper fileOperations,
            IFolderOperations folderOperations,
            IInstalledPrintersService installedPrintersService,
            ILoginFromZeroService loginFromZeroService,
            IAuthenticatedUserInfoClient authenticatedUserInfoClient,
            ILogoutService logoutService,
            IMainViewModelProxy mainViewModelProxy,
            INovaPrinterReinstallationMessageHandler novaPrinterReinstallationMessageHandler,
            IPDFOutputPathStatusService pdfOutputPathStatusService,
            IPlatformInformationService platformInformationService,
            IRequiredUserDataHelper requiredUserDataHelper,
            ISaveToDiskEnqueueService saveToDiskEnqueueService,
            ISaveToDiskQueueRunner saveToDiskQueueRunner,
            IToolTipService toolTipService,
            IUploadEnqueueService uploadEnqueueService,
            IUploadQueueEvents uploadQueueEvents,
            IUploadQueueRunner uploadQueueRunner,
            UserSettingsSingleton userSettingsSingleton,
            IRequiredDocumentMetaDataInspector requiredDocumentMetaDataInspector,
            ICollectionService collectionService,
            IDocumentCombineService documentCombineService)
        {
            Logger.Trace("Enter ctor");

            this._applicationFlagService = applicationFlagService;
            this._toolTipService = toolTipService;
            this._userSettingsSingleton = userSettingsSingleton;
            this._uploadEnqueueService = uploadEnqueueService;
            this._uploadQueueRunner = uploadQueueRunner;
            this._saveToDiskEnqueueService = saveToDiskEnqueueService;
            this._saveToDiskQueueRunner = saveToDiskQueueRunner;
            this._applicationService = applicationService;
            this._requiredUserDataHelper = requiredUserDataHelper;
            this._loginFromZeroService = loginFromZeroService;
            this._authenticatedUserInfoClient = authenticatedUserInfoClient;
            this._logoutService = logoutService;
            // Loaded before any handler is attached, because SettingsNoticed and the migration
            // check dereference this object.
            this._applicationFlags = applicationFlagService.LoadApplicationFlags();
            // The same setting also picks which troubleshooting view model is added as the fourth
            // tab below.
            this.TicketAppIsEnabled = Properties.Settings.Default.IsXsfTicketApplicationEnabled;

            this.AuthenticationInProgress = false;

            this.SelectedTabChangedCommand = new RelayCommand(this.OnSelectedTabChanged);
            this.ContactSupportCommand = new RelayCommand(this.OnContactSupport);
            // RelayCommand takes an Action, so the async lambda returns at its first await, and
            // the rest of OnResetIamSession runs after SoftLogout completes.
            this.ResetIamSessionCommand = new RelayCommand(async () => await this.OnResetIamSession());
            // The can-execute predicate disables browser login while a login is already in
            // progress.
            this.LoginWithBrowserCommand = new RelayCommand(this.OnLoginWithBrowser, () => !this.AuthenticationInProgress);
            this.ToggleDropdownMenuCommand = new RelayCommand(this.OnToggleDropdownMenu);

            // Registered with this instance as recipient. OnAuthenticationInProgress and
            // OnSignInException post their property changes through the dispatcher, not straight
            // from the messenger call.
            Messenger.Default.Register<TabSelectionRequiredMessage>(this, this.HandleTabSelectionRequirement);
            Messenger.Default.Register<SignInExceptionMessage>(this, this.OnSignInException);
            Messenger.Default.Register<AuthenticationInProgressMessage>(this, this.OnAuthenticationInProgress);
            Messenger.Default.Register<OnAuthenticatedMessage>(this, this.OnAuthenticated);

            // Every upload failure goes through Handle_UploadQueue_FileUploadFailure, which
            // dispatches on the error type.
            uploadQueueEvents.FileUploadFailure += this.Handle_UploadQueue_FileUploadFailure;
            this._requiredUserDataHelper.UploadFallbackValuesNeeded += this.Handle_RequiredUserDataHelper_UploadValuesNeeded;
            Logger.Trace("Registered to UploadQueueEvents events");

            // These two events only toggle _pdfOutputPathStatusIsOkay, which EnqueueDequeue checks
            // before running the save-to-disk runner.
            pdfOutputPathStatusService.PdfOutputPathSettingInvalidEvent += this.OnPdfOutputPathStatusInvalidEvent;
            pdfOutputPathStatusService.PdfOutputPathSettingValidEvent += this.OnPdfOutputPathStatusValidEvent;
            Logger.Trace("Registered to PDFOutputPathStatusService events");

            // Connection-check events and supported-service events write the same
            // _cloudServiceStatusIsOkay flag, so an invalid connection and an unsupported service
            // both skip uploads.
            cloudServiceStatusService.CloudServiceConnectionCheckInvalidEvent += this.OnCloudServiceConnectionCheckInvalidEvent;
            cloudServiceStatusService.CloudServiceConnectionCheckValidEvent += this.OnCloudServiceConnectionCheckValidEvent;
            cloudServiceStatusService.SelectedCloudServiceIsNotSupportedEvent += this.OnCloudServiceStatusServiceSelectedCloudServiceIsNotSupportedEvent;
            cloudServiceStatusService.SelectedCloudServiceIsSupportedEvent += this.OnCloudServiceStatusServiceSelectedCloudServiceIsSupportedEvent;
            Logger.Trace("Registered to CloudServiceStatusService events");

            // A new database entry may bring the window forward and show the first-use information
            // box.
            applicationService.DocumentEntryCreatedInDatabase += this.Handle_ApplicationService_DocumentEntryCreatedInDatabaseEvent;
            Logger.Trace("Registered to ApplicationService events");

            // The list order sets the tab order: main, settings, help, then one troubleshooting
            // view model added below, four entries in all.
            this.MainNavigationViewModels = new List<ViewModelBase>
                                            {
                                                new MainViewModel(
                                                    toolTipService,
                                                    installedPrintersService,
                                                    mainViewModelProxy,
                                                    userSettingsSingleton,
                                                    pdfOutputPathStatusService,
                                                    cloudServiceStatusService,
                                                    folderOperations,
                                                    fileOperations,
                                                    platformInformationService,
                                                    requiredDocumentMetaDataInspector,
                                                    collectionService,
                                                    documentCombineService),
                                                new UserSettingsViewModel(
                                                    userSettingsSingleton,
                                                    this._applicationService,
                                                    installedPrintersService,
                                                    platformInformationService),
                                                new UserHelpViewModel()
                                            };

            // Note: We add two ViewModels at index 3. Only one will be added.
            if (Properties.Settings.Default.IsXsfTicketApplicationEnabled)
            {
                this.MainNavigationViewModels.Add(new ExtendedUserTroubleshootingViewModel());
            }
            else
            {
                this.MainNavigationViewModels.Add(new UserTroubleshootingViewModel());
            }

            // Set through the property so the binding opens on the first tab.
            this.SelectedTabIndex = 0;

            // These recovery calls run before the tick handlers are attached. The first
            // EnqueueDequeue of this instance therefore already sees re-enqueued files and files
            // that were waiting for authentication.
            this._applicationService.ScanAndSendNewFilesToIncomingQueue();
            this._uploadEnqueueService.ReEnqueueUploadingFilesAfterProgramCrash();
            this._uploadEnqueueService.ReEnqueueFilesWithMissingAuthentication();
            this._saveToDiskEnqueueService.ReEnqueueUploadingFilesAfterProgramCrash();

            // The quick timer drives queue processing and the lazy timer drives printer setting
            // synchronization; each handler stops its timer while working.
            ApplicationServicesTimers.EnqueueDequeueTimerInstance.Tick += this.QuickEnqueueDequeueOnTick;
            ApplicationServicesTimers.LazyIntervalTimerInstance.Tick += this.LazyEnqueueDequeueOnTick;

            novaPrinterReinstallationMessageHandler.SetupFileWatcher();
            this._applicationService.PublishCurrentSettings();

            // This is async void, so the header shows the user, or the logged-off state, only
            // after the request completes.
            this.TryInitializeIamUserInfo();
        }

        /// <summary>
        /// Raises the change notification on every set, even when the value does not change.
        /// </summary>
        public bool AuthenticationIsNeeded
        {
            get => this._authenticationIsNeeded;
            set
            {
                this._authenticationIsNeeded = value;
                this.RaisePropertyChanged(() => this.AuthenticationIsNeeded);
            }
        }

        public RelayCommand ContactSupportCommand { get; }

        public bool DropDownMenuIsVisible
        {
            get => this._dropDownMenuIsVisible;
            set
            {
                this._dropDownMenuIsVisible = value;
                this.RaisePropertyChanged(() => this.DropDownMenuIsVisible);
            }
        }

        public string FrameWindowTitle => $"PDF Center {Assembly.GetExecutingAssembly().GetName().Version}";

        public string IamFullName
        {
            get => this._iamFullName;
            private set
            {
                this._iamFullName = value;
                this.RaisePropertyChanged(() => this.IamFullName);
            }
        }

        public string IamUserName
        {
            get => this._iamUserName;
            private set
            {
                this._iamUserName = value;
                this.RaisePropertyChanged(() => this.IamUserName);
            }
        }

        public RelayCommand LoginWithBrowserCommand { get; set; }

        /// <summary>
        /// Holds exactly four entries after construction and is not modified later in this class.
        /// </summary>
        public List<ViewModelBase> MainNavigationViewModels { get; }

        public RelayCommand ResetIamSessionCommand { get; }

        public RelayCommand SelectedTabChangedCommand { get; }

        public int SelectedTabIndex
        {
            get => this._selectedTabIndex;
            set
            {
                this._selectedTabIndex = value;
                this.RaisePropertyChanged(() => this.SelectedTabIndex);
            }
        }

        /// <summary>
        /// Reads and writes go straight to the loaded flags object. Each set persists the flags,
        /// even when the value is unchanged.
        /// </summary>
        public bool SettingsNoticed
        {
            get => this._applicationFlags.SettingsNoticed;
            set
            {
                this._applicationFlags.SettingsNoticed = value;
                this.RaisePropertyChanged(() => this.SettingsNoticed);

                this._applicationFlagService.SaveApplicationFlags(this._applicationFlags);
            }
        }

        public bool TicketAppIsEnabled { get; }

        public RelayCommand ToggleDropdownMenuCommand { get; set; }

        /// <summary>
        /// Private; its setter notifies AuthenticationIsNeeded, and LoginWithBrowserCommand reads
        /// the getter to decide whether it can execute.
        /// </summary>
        private bool AuthenticationInProgress
        {
            get => this._authenticationInProgress;
            set
            {
                this._authenticationInProgress = value;
                this.RaisePropertyChanged(() => this.AuthenticationIsNeeded);
            }
        }

        /// <summary>
        /// The view calls this after loading, so the migration prompt appears once the window
        /// exists rather than during construction.
        /// </summary>
        public void FrameWindowLoaded()
        {
            Logger.Trace("FrameWindowLoaded");

            this.HandleMigrationToPdfCenter();
        }

        /// <summary>
        /// ApiExceptionDocumentRejected shows the HTTP status when known, e.g. 400 gives "PC4623E
        /// (BadRequest)"; every other type, including Unknown, maps to the fixed code.
        /// </summary>
        private string AssembleErrorCodeOutput(UploadErrorType type, System.Net.HttpStatusCode? httpStatusCode)
        {
            switch (type)
            {
                case UploadErrorType.ApiExceptionDocumentRejected:
                    return httpStatusCode.HasValue ? $"PC4623E ({httpStatusCode})" : "PC4623E (DocumentRejectedByApi)";
                default:
                    return "PC4141E";
            }
        }

        /// <summary>
        /// Enqueuing always happens, so files keep collecting while offline or while the path is
        /// unreachable; only the runners are skipped. Each runner receives a callback that it can
        /// use to ask for missing data.
        /// </summary>
        private async Task EnqueueDequeue()
        {
            this._applicationService.StartIncomingDequeue();

            await this._uploadEnqueueService.Enqueue();

            await this._saveToDiskEnqueueService.Enqueue();

            // Set by the cloud status handlers; when false, uploaded files simply stay queued for
            // a later tick.
            if (this._cloudServiceStatusIsOkay)
            {
                await this._uploadQueueRunner.Run(this.HandleUploadQueueError);
            }
            else
            {
                Logger.Warn("Skipped upload queue runner execution due to offline mode.");
            }

            // Set by the output path status handlers; when false, save-to-disk items wait in their
            // queue.
            if (this._pdfOutputPathStatusIsOkay)
            {
                await this._saveToDiskQueueRunner.Run(this.GetUserInputForSaveToDiskFreestyleOption);
            }
            else
            {
                Logger.Warn("Skipped save to disk queue runner execution due to target path not reachable.");
            }
        }

        /// <summary>
        /// Runs the dialog synchronously on the UI thread through Dispatcher.Invoke, so the calling
        /// runner blocks until the user closes it. It returns the same model instance, changed only
        /// when the user confirms. If there is no dispatcher, the null-conditional makes the result
        /// null.
        /// </summary>
        private BaseFileModel GetUserInputForSaveToDiskFreestyleOption(BaseFileModel baseFileModel)
        {
            return Application.Current.Dispatcher?.Invoke(
                       () =>
                       {
                           var vm = new GetFreestyleFileNameViewModel(
                               baseFileModel.Filename,
                               baseFileModel.LastUsedFilename,
                               baseFileModel.OrderNumber,
                               baseFileModel.VehicleId,
                               baseFileModel.Note,
                               baseFileModel.FileExtension ?? ".pdf");

                           var view = new GetFreestyleFileNameView();
                           view.SetViewModel(vm);
                           // Topmost keeps the dialog above other windows, since it is raised from
                           // queue processing rather than by a click.
                           view.Topmost = true;

                           Logger.Info($"Showing 'GetFreestyleFileNameView' topmost for {baseFileModel.Filename}.");

                           // ShowDialog returns bool?, and only an explicit true applies the
                           // input; false or null returns the model untouched.
                           var result = view.ShowDialog();
                           if (result.HasValue && result.Value)
                           {
                               Logger.Info("new name: " + vm.NewFileName);
                               Logger.Info($"note entered with {vm.Note.Length} chars.");

                               var sb = new System.Text.StringBuilder();

                               // When the name update is rejected, the old name stays and a
                               // warning is logged; the note below is still applied.
                               if (!baseFileModel.UpdateLastUsedFilename(vm.NewFileName))
                               {
                                   sb.AppendLine("baseFileModel.UpdateLastUsedFilename(vm.NewFileName)) failed. The old name will remain.");
                               }

                               baseFileModel.UpdateNote(vm.Note);

                               // The builder holds text only when the name update failed, so the
                               // warning is written just in that case.
                               if (!string.IsNullOrWhiteSpace(sb.ToString()))
                               {
                                   Logger.Warn(sb.ToString());
                               }
                           }

                           Logger.Trace($"Current BaseFileModel: {baseFileModel}");

                           return baseFileModel;
                       });
        }

        /// <summary>
        /// Posted asynchronously to the UI thread. If any of the three automatic actions is
        /// enabled, nothing happens. Otherwise the window is shown, and the info box appears until
        /// the user has opened the settings tab.
        /// </summary>
        private void Handle_ApplicationService_DocumentEntryCreatedInDatabaseEvent(object sender, BaseFileEventArgs e)
        {
            Application.Current.Dispatcher?.BeginInvoke(new Action(() =>
            {
                if (this._userSettingsSingleton.CurrentSettings.IsAutoPaperPrintReceivedDocument
                    || this._userSettingsSingleton.CurrentSettings.IsAutoSaveReceivedDocument
                    || this._userSettingsSingleton.CurrentSettings.IsAutoUploadReceivedDocument)
                {
                    return;
                }

                Messenger.Default.Send(new ShowWindowMessage());

                // SettingsNoticed becomes true once the settings tab is selected, which ends this
                // first-use hint for good because the flag is persisted.
                if (this.SettingsNoticed)
                {
                    return;
                }

                // The placeholders in the resource text are filled with the localized names of the
                // settings, tools and help elements the message refers to.
                var messageBoxOutput = string.Format(
                    Properties.Resources.MessageBox_NewPdfCenterUserInfo,
                    Properties.Resources.Header_Settings,
                    Properties.Resources.Label_AutoSaveReceivedDocuments,
                    Properties.Resources.Header_Tools,
                    Properties.Resources.Btn_Save,
                    Properties.Resources.Header_Help);

                Logger.Info($"Show ExtendedInfoBoxView with message (MessageBox_NewPdfCenterUserInfo) {messageBoxOutput}");

                var extendedInfoBoxViewModel = new ExtendedInfoBoxViewModel(
                    messageBoxOutput,
                    SimpleMessageBoxType.Info,
                    Properties.Resources.Btn_Ok,
                    Properties.Resources.MessageBox_NewPdfCenterUserInfoHeadline);
                var extendedInfoBoxView = new ExtendedInfoBoxView();

                extendedInfoBoxView.SetViewModel(extendedInfoBoxViewModel);
                extendedInfoBoxView.ShowDialog();
            }));
        }

        /// <summary>
        /// Hides any earlier tip with the same id first, so repeated requests leave a single
        /// balloon. Its action button gets the quoted assembly path as its argument.
        /// </summary>
        private void Handle_RequiredUserDataHelper_UploadValuesNeeded(object sender, EventArgs e)
        {
            this._toolTipService.HideBalloonTip("PDF-478910W");

            var arguments = $"\"{AssemblyService.GetAssemblyPath()}\"";

            this._toolTipService.ShowBalloonTipWithActionButton(
                Properties.Resources.Title_UploadPaused,
                Properties.Resources.MessageBox_UploadValuesNeededByUser,
                "warning",
                "PDF-478910W",
                false,
                Properties.Resources.Btn_ExecutePdfCenter,
                arguments);
        }

        /// <summary>
        /// Only four error types get a reaction; any other value is logged and otherwise ignored.
        /// </summary>
        private void Handle_UploadQueue_FileUploadFailure(object sender, UploadFailedEventArgs e)
        {
            Logger.Info($"Handling UploadErrorType {e.UploadError}");

            switch (e.UploadError)
            {
                case UploadErrorType.RequiredDataMissingError:
                    this.HandleUserInputRequired(e);
                    break;
                case UploadErrorType.ApiExceptionDocumentRejected:
                case UploadErrorType.Unknown:
                    this.HandleApiExceptions(e);
                    break;
                case UploadErrorType.AuthenticationMissing:
                    this.HandleAuthenticationMissingForUpload();
                    break;
                case UploadErrorType.InsufficientAccessNeedLogout:
                    this.HandleInsufficientAccess();
                    break;
            }
        }

        /// <summary>
        /// The tip id is 100000 plus the document id; document 42 gives "PDF-100042I". A repeat
        /// failure for that document therefore replaces its tip, while other documents keep theirs.
        /// </summary>
        private void HandleApiExceptions(UploadFailedEventArgs e)
        {
            var tooltipId = 100000 + e.Id;

            // ApiExceptionDocumentRejected with status 400 yields "PC4623E (BadRequest)"; Unknown
            // always yields "PC4141E".
            var errorCode = this.AssembleErrorCodeOutput(e.UploadError, e.StatusCode);

            // The message carries the document id and ends with the error code on its own line.
            var tooltipMessage = string.Format(Properties.Resources.MessageBox_DocumentUploadError_ContactUhd, e.Id) + Environment.NewLine + "ErrorCode: " + errorCode;

            // The support button gets the same error code that is shown in the message.
            var contactSupportService = new ContactSupportService(
                Properties.Settings.Default.ContactSupportAppPath,
                Properties.Settings.Default.ContactSupportComponentId,
                errorCode);

            Logger.Info("Showing tooltip with message (MessageBox_DocumentUploadError_ContactUhd): " + tooltipMessage);

            this._toolTipService.HideBalloonTip($"PDF-{tooltipId}I");
            this._toolTipService.ShowBalloonTipWithSupportButton(
                Properties.Resources.GroupBoxHeader_Upload,
                tooltipMessage,
                "warning",
                $"PDF-{tooltipId}I",
                Properties.Resources.Label_Support,
                contactSupportService);
        }

        /// <summary>
        /// Both updates are posted to the dispatcher in this order. In-progress is cleared first so
        /// the login command becomes available again, and then the header shows that a login is
        /// needed.
        /// </summary>
        private void HandleAuthenticationMissingForUpload()
        {
            Logger.Info("User login needed message received.");
            this.UpdateAuthenticationInProgress(false);
            this.UpdateAuthenticationIsNeeded(true);

            Logger.Info("Showing tooltip with message (MessageBox_DocumentUploadError_UserLoginRequired)");

            var arguments = $"\"{AssemblyService.GetAssemblyPath()}\"";

            this._toolTipService.HideBalloonTip(LoginNeededTooltipHideId);
            this._toolTipService.ShowBalloonTipWithActionButton(
                Properties.Resources.Title_LoginRequired,
                Properties.Resources.MessageBox_DocumentUploadError_UserLoginRequired,
                "warning",
                LoginNeededTooltipHideId,
                false,
                Properties.Resources.Btn_Login,
                arguments);
        }

        /// <summary>
        /// Uses the "error" style rather than "warning"; the fixed id keeps a single
        /// insufficient-access tip on screen.
        /// </summary>
        private void HandleInsufficientAccess()
        {
            Logger.Info("Showing tooltip with message (MessageBox_DocumentUploadError_InsufficientAccessNeedLogout)");

            this._toolTipService.HideBalloonTip(InsufficientAccessTooltipHideId);
            var arguments = $"\"{AssemblyService.GetAssemblyPath()}\"";

            this._toolTipService.ShowBalloonTipWithActionButton(
                Properties.Resources.Title_InsufficientClaims,
                Properties.Resources.MessageBox_DocumentUploadError_InsufficientAccessNeedLogout,
                "error",
                InsufficientAccessTooltipHideId,
                false,
                Properties.Resources.Btn_ExecutePdfCenter,
                arguments);
        }

        /// <summary>
        /// The information shows at most once per program start until the user picks OptionOne,
        /// which persists InfoAlreadyShown.
        /// </summary>
        private void HandleMigrationToPdfCenter()
        {
            Logger.Trace("enter HandleMigrationToPdfCenter");

            // A null MigrationInfo means no migration happened, so there is nothing to show.
            if (this._applicationFlags.MigrationInfo == null)
            {
                return; // everything was still up and running... just use it!
            }

            if (this._applicationFlags.MigrationInfo?.InfoAlreadyShown == true)
            {
                return; // already showed information!
            }

            Messenger.Default.Send(new ShowWindowMessage());

            // Picks the text for the save-and-print migration type; every other type gets the
            // general printer settings text.
            var migrationInformation =
                this._applicationFlags.MigrationInfo.Type == UserSettingsMigrationType.SaveAndPrint
                    ? Properties.Resources.MessageBox_PaperPrinterSettingsChangedDueToMigration
                    : Properties.Resources.MessageBox_PrinterSettingsChangedDueToMigration;

            var result = this.ShowMigrationInformation(migrationInformation);

            // Cancel and OptionTwo leave InfoAlreadyShown false, so the prompt comes back on the
            // next start.
            switch (result)
            {
                case CustomOptionPromptResult.Cancel:
                case CustomOptionPromptResult.OptionTwo:

                    // just hide the information until next program start; leaving `InfoAlreadyShown` set to false.
                    Messenger.Default.Send(new MinimizeWindowMessage());
                    break;
                case CustomOptionPromptResult.OptionOne:

                    // show settings and mark information set to "already shown"
                    this._applicationFlags.MigrationInfo.InfoAlreadyShown = true;
                    // Saved before switching tabs, so the choice survives even if the app closes
                    // right after.
                    this._applicationFlagService.SaveApplicationFlags(this._applicationFlags);

                    this.SelectedTabIndex = (int)Enums.WindowTab.SettingsTab;
                    break;
            }
        }

        /// <summary>
        /// Lets other parts of the UI switch tabs by sending a message; the tab enum value is used
        /// directly as the list index.
        /// </summary>
        private void HandleTabSelectionRequirement(TabSelectionRequiredMessage message)
        {
            Logger.Debug($"Message 'TabSelectionRequired' received.");
            this.SelectedTabIndex = (int)message.Tab;
        }

        /// <summary>
        /// Handed to the upload runner as its callback. The helper supplies fallback values for
        /// required fields and may raise UploadFallbackValuesNeeded when it needs the user.
        /// </summary>
        private Task<BaseFileModel> HandleUploadQueueError(BaseFileModel baseFileModel)
        {
            return this._requiredUserDataHelper.GetFallbackDataForRequiredFields(baseFileModel);
        }

        /// <summary>
        /// Uses the same 100000-plus-id scheme as HandleApiExceptions but with a "W" suffix, so the
        /// two tip kinds for one document have different ids.
        /// </summary>
        private void HandleUserInputRequired(UploadFailedEventArgs e)
        {
            var tooltipId = 100000 + e.Id;
            var tooltipMessage = string.Format(Properties.Resources.MessageBox_DocumentUploadError_UserInputRequired, Properties.Resources.Btn_ChangeDocumentAttributes);
            var arguments = $"\"{AssemblyService.GetAssemblyPath()}\"";

            Logger.Info("Showing tooltip with message (MessageBox_DocumentUploadError_UserInputRequired): " + tooltipMessage);

            this._toolTipService.HideBalloonTip($"PDF-{tooltipId}W");
            this._toolTipService.ShowBalloonTipWithActionButton(
                Properties.Resources.GroupBoxHeader_Upload,
                tooltipMessage,
                "warning",
                $"PDF-{tooltipId}W",
                false,
                Properties.Resources.Btn_ExecutePdfCenter,
                arguments);
        }

        /// <summary>
        /// The timer stops before awaiting and restarts afterwards, so a slow synchronization
        /// delays the next tick instead of overlapping it.
        /// </summary>
        private async void LazyEnqueueDequeueOnTick(object sender, EventArgs e)
        {
            ApplicationServicesTimers.LazyIntervalTimerInstance.Stop();
            await this.PrinterSelectionSynchronization();
            ApplicationServicesTimers.LazyIntervalTimerInstance.Start();
        }

        /// <summary>
        /// Clears the missing-authentication state before updating the header so queued uploads
        /// waiting on login can proceed; the login in progress has ended, so the login command is
        /// enabled again.
        /// </summary>
        private void OnAuthenticated(OnAuthenticatedMessage message)
        {
            Logger.Info("Authenticated message received.");

            this._applicationService.MissingAuthenticationSolved();
            this.UpdateAuthenticationInProgress(false);
            this.UpdateIamUserData(message.AuthenticatedUser);
        }

        /// <summary>
        /// Posted to the UI thread; in-progress disables LoginWithBrowserCommand, and clearing the
        /// need flag removes the logged-off state.
        /// </summary>
        private void OnAuthenticationInProgress(AuthenticationInProgressMessage message)
        {
            Logger.Info("Authentication in progress message received.");
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.UpdateAuthenticationInProgress(true);
                this.UpdateAuthenticationIsNeeded(false);
            }));
        }

        /// <summary>
        /// Called when the connection check fails; uploads are skipped until a valid check or a
        /// supported-service event arrives.
        /// </summary>
        private void OnCloudServiceConnectionCheckInvalidEvent()
        {
            this._cloudServiceStatusIsOkay = false;
        }

        private void OnCloudServiceConnectionCheckValidEvent()
        {
            this._cloudServiceStatusIsOkay = true;
        }

        /// <summary>
        /// An unsupported cloud service pauses uploads the same way a failed connection check does.
        /// </summary>
        private void OnCloudServiceStatusServiceSelectedCloudServiceIsNotSupportedEvent()
        {
            this._cloudServiceStatusIsOkay = false;
        }

        private void OnCloudServiceStatusServiceSelectedCloudServiceIsSupportedEvent()
        {
            this._cloudServiceStatusIsOkay = true;
        }

        /// <summary>
        /// The helper is built with a null argument for each click; any behavior beyond that lies
        /// in ContactSupportHelper.
        /// </summary>
        private void OnContactSupport()
        {
            var contactSupportHelper = new ContactSupportHelper(null);
            contactSupportHelper.ContactSupport();
        }

        /// <summary>
        /// The login-needed tip is dismissed before the attempt. Only LoginFromZeroServiceException
        /// is caught and shown to the user with its message.
        /// </summary>
        private void OnLoginWithBrowser()
        {
            this._toolTipService.HideBalloonTip(LoginNeededTooltipHideId);

            try
            {
                this._loginFromZeroService.LoginFromZero();
            }
            catch (LoginFromZeroServiceException ex)
            {
                var messageBoxOutput = string.Format(Properties.Resources.MessageBox_LoginFromZeroFailed, ex.Message);
                // Logs the unformatted resource template; the formatted text, including the
                // exception message, goes to the message box.
                Logger.Info($"ShowErrorMessageBox with message (MessageBox_LoginFromZeroFailed) {Properties.Resources.MessageBox_LoginFromZeroFailed}");

                var showResultHelper = new ShowResultHelper();
                showResultHelper.ShowErrorMessageBox(messageBoxOutput, null);
            }
        }

        private void OnPdfOutputPathStatusInvalidEvent()
        {
            this._pdfOutputPathStatusIsOkay = false;
        }

        private void OnPdfOutputPathStatusValidEvent()
        {
            this._pdfOutputPathStatusIsOkay = true;
        }

        /// <summary>
        /// After the soft logout the menu closes, and the user lookup runs again. If that lookup
        /// fails, AuthenticationIsNeeded becomes true and the header shows the logged-off state.
        /// </summary>
        private async Task OnResetIamSession()
        {
            await this._logoutService.SoftLogout();

            this.DropDownMenuIsVisible = false;

            this.TryInitializeIamUserInfo();
        }

        /// <summary>
        /// Reads the backing field, which the binding has already updated by the time the command
        /// runs.
        /// </summary>
        private void OnSelectedTabChanged()
        {
            if (this._selectedTabIndex == (int)Enums.WindowTab.SettingsTab)
            {
                // Marks the settings as seen and persists that; this also stops the first-use info
                // box in the document-created handler.
                this.SettingsNoticed = true;

                Messenger.Default.Send(new InstalledPrinterListUpdateMessage());
            }
            else
            {
                // Leaving for any other tab sends a not-dirty notice tagged with the tab just
                // selected.
                Messenger.Default.Send(new UserSettingsStateDirtyMessage(false, (Enums.WindowTab)this.SelectedTabIndex));
            }
        }

        /// <summary>
        /// A sign-in failure ends the session through a soft logout on the UI thread; the login in
        /// progress has ended and a login is needed again.
        /// </summary>
        private void OnSignInException(SignInExceptionMessage message)
        {
            Logger.Info("Sign in exception message received.");
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await this._logoutService.SoftLogout();
                this.AuthenticationInProgress = false;
                this.AuthenticationIsNeeded = true;
            }));
        }

        private void OnToggleDropdownMenu()
        {
            this.DropDownMenuIsVisible = !this.DropDownMenuIsVisible;
        }

        private async Task PrinterSelectionSynchronization()
        {
            await this._applicationService.SynchronizePrinterSettings();
        }

        /// <summary>
        /// Same stop/await/start pattern as the lazy timer. A tick that waits on the freestyle
        /// dialog or a long upload holds back the next one rather than running two passes at once.
        /// </summary>
        private async void QuickEnqueueDequeueOnTick(object sender, EventArgs e)
        {
            ApplicationServicesTimers.EnqueueDequeueTimerInstance.Stop();
            await this.EnqueueDequeue();
            ApplicationServicesTimers.EnqueueDequeueTimerInstance.Start();
        }

        /// <summary>
        /// Shows a modal, topmost prompt and returns the option the view recorded after it closed.
        /// </summary>
        private CustomOptionPromptResult ShowMigrationInformation(string migrationInformation)
        {
            var viewModel = new StandaloneCustomOptionPromptViewModel
            {
                WindowHeader = Properties.Resources.Label_MigrationInformation,
                Question = migrationInformation,
                OptionOneButtonLabel = Properties.Resources.Btn_UpdateSettingsNow,
                OptionTwoButtonLabel = Properties.Resources.Btn_UpdateSettingsLater,
                CancelButtonIsVisible = false,     // the user can not decide to do nothing to the settings. We just ask him if he either opens settings or will to do it later.
                ImageSource = "/PdfCenter.UI;component/Images/infobox_exclamation.png",
                Color = "#fbe06d"
            };

            var view = new StandaloneCustomOptionPromptView();
            view.SetViewModel(viewModel);
            view.Topmost = true;

            view.ShowDialog();

            return view.Result;
        }

        /// <summary>
        /// This is async void, so callers never wait for it. Any exception from the lookup marks
        /// authentication as needed instead of propagating, and success clears that mark before the
        /// name fields are set.
        /// </summary>
        private async void TryInitializeIamUserInfo()
        {
            try
            {
                var authenticatedUser = await this._authenticatedUserInfoClient.GetAuthenticatedUser();
                this.AuthenticationIsNeeded = false;

                this.UpdateIamUserData(authenticatedUser);
            }
            catch (Exception ex)
            {
                this.AuthenticationIsNeeded = true;
                Logger.Info("Could not initialize IAM user info data as the request failed. The user has to perform a SSO login. We will visualize the state 'logged off' in the header.", ex);
            }
        }

        /// <summary>
        /// Posted with BeginInvoke so it can be called from any thread. Posts from one caller keep
        /// their order, which HandleAuthenticationMissingForUpload depends on.
        /// </summary>
        private void UpdateAuthenticationInProgress(bool newValue)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.AuthenticationInProgress = newValue;
            }));
        }

        /// <summary>
        /// Posted like UpdateAuthenticationInProgress, so the value changes only when the
        /// dispatcher runs the action.
        /// </summary>
        private void UpdateAuthenticationIsNeeded(bool newValue)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.AuthenticationIsNeeded = newValue;
            }));
        }

        /// <summary>
        /// The full name joins first and last name with one space; a null part becomes empty text
        /// and leaves a leading or trailing space.
        /// </summary>
        private void UpdateIamUserData(AuthenticatedUser authenticatedUser)
        {
            Logger.Info("IAM user session exists. Will update IAM user data properties.");
            this.IamUserName = authenticatedUser.UserId;
            this.IamFullName = $"{authenticatedUser.FirstName} {authenticatedUser.LastName}";
        }
    }
}
