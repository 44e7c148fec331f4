/*
 * Composition root: UI culture, single instance, arguments, folders, user settings from the database,
 * the central timer, every service from Properties.Settings (one instance each where parts share it),
 * then the main window with FrameWindowViewModel. Unhandled exceptions end through ApplicationShutdown.
 */
using System.Windows;
using Common.Logging;
using EvlelixOpenIdConnect;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.ApplicationServices;
using PdfCenter.ApplicationServices.Queues;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisApplication;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper;
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Database.Repositories;
using PdfCenter.Infrastructure.ElveLin;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.ApplicationFlags;
using PdfCenter.Infrastructure.FS.SaveToDiskQueue;
using PdfCenter.Infrastructure.Network;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.Platform;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using PdfCenter.UI.Enums;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.Messages;
using PdfCenter.UI.View.Main;
using PdfCenter.UI.ViewModel;
using SystemWrapper.IO;
using Res = PdfCenter.UI.Properties.Resources;
using Settings = PdfCenter.UI.Properties.Settings;

namespace PdfCenter.UI;

public partial class App
{
    /// <summary>
    /// Created in the static initializer, whose declaring type is App, so the log entries carry
    /// App's name.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    /// Names the mutex and the pipe every copy of the program shares.
    /// </summary>
    private static readonly Guid InstanceId = new("7d0c2f8e-4b1a-4e3c-9a52-5f1d6c0b8e21");

    /// <summary>
    /// Kept in a field because it lives for the whole run: it decides whether this copy is the
    /// first and listens for later copies' arguments, until OnExit disposes it.
    /// </summary>
    private SingleInstance _singleInstance;

    /// <summary>
    /// Hold the status services, whose timers stop once nothing references them.
    /// </summary>
    private CloudServiceStatusService _cloudServiceStatusService;
    private PDFOutputPathStatusService _pdfOutputPathStatusService;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var s = Settings.Default;
        // Runs before any resource text is read, because the Res properties resolve against the
        // current UI culture.
        new LanguageHelper().SetCurrentUiCulture();

        // Built before anything else that can fail, so an error anywhere later in startup already
        // ends through PerformExit.
        var shutdown = new ApplicationShutdown(new ApplicationShutdownSettings(s.ShutdownVisualizerAppPath), new ProcessService());
        DispatcherUnhandledException += (_, a) => shutdown.PerformExit(a.Exception.ToString(), 1, true, a.Exception.Message);
        // Catches exceptions from threads other than the UI thread, such as the status services'
        // timer callbacks. ExceptionObject does not have to be an Exception, so the message passed
        // on may be null.
        AppDomain.CurrentDomain.UnhandledException += (_, a) => shutdown.PerformExit(a.ExceptionObject.ToString(), 1, true, (a.ExceptionObject as Exception)?.Message);

        _singleInstance = new SingleInstance(InstanceId);
        // A second start hands its command line to the running copy and ends before any folder,
        // service or window is created.
        if (!_singleInstance.IsFirstInstance)
        {
            _singleInstance.PassArgumentsToFirstInstance(e.Args);
            // Shutdown only starts the shutdown of the application; the return is what keeps the
            // rest of OnStartup from running in this copy.
            Shutdown();
            return;
        }

        // BeginInvoke queues the argument handling on the UI dispatcher, whatever thread raises
        // the event.
        _singleInstance.ArgumentsReceived += (_, a) => Dispatcher.BeginInvoke(new Action(() => HandleArguments(a.Data)));
        // Listening starts only after the handler is attached, so arguments from a later copy are
        // not raised to an empty event.
        _singleInstance.ListenForArgumentsFromSuccessiveInstances();

        // One FolderOperations instance serves every service below that creates or checks folders.
        var folderOperations = new FolderOperations();
        // Every folder the services later write to is created up front, each existence check
        // limited by TimeoutDirectoryExistsCheck.
        folderOperations.CreateNonExistingDirectories(new Dictionary<string, string>
        {
            { nameof(s.InternalStorageForCollections), s.InternalStorageForCollections },
            { nameof(s.InternalStorageForClosedCollections), s.InternalStorageForClosedCollections },
            { nameof(s.InternalStorageForReceivedZeroByteFiles), s.InternalStorageForReceivedZeroByteFiles },
            { nameof(s.InternalStorageForCopiedFiles), s.InternalStorageForCopiedFiles },
            { nameof(s.DefaultPathToPdf), s.DefaultPathToPdf },
            { nameof(s.NotePageDocumentTargetFolder), s.NotePageDocumentTargetFolder },
            { nameof(s.ToolTipToolDocumentPath), s.ToolTipToolDocumentPath },
            { nameof(s.PaperPrintJobPath), s.PaperPrintJobPath },
            { nameof(s.NovaPrinterReinstallationServiceMessagePath), s.NovaPrinterReinstallationServiceMessagePath }
        }, s.TimeoutDirectoryExistsCheck);

        // User settings are read synchronously from the database file before any service is built,
        // because many of the constructors below take the settings singleton.
        var userSettingsRepository = new UserSettingsRepository(new UserSettingsRepositorySettings(s.DatabaseLocation));
        var userSettingsRepositoryMapper = new UserSettingsRepositoryMapper();
        UserSettingsSingleton.Initialize(userSettingsRepositoryMapper.FromDto(userSettingsRepository.CurrentSettingsSync()));
        // This single instance is passed to every service and view model below, so a change made
        // through one of them is visible to all.
        var userSettings = UserSettingsSingleton.Instance();

        // Created here on the UI thread, before the printer service and the document view models subscribe to it.
        _ = ApplicationSingletons.CentralTimer;

        var fileOperations = new FileOperationHelper(folderOperations, new FileOperationHelperSettings(s.DiagnosisPdfPrinterBridgePath,
            Res.Label_FileAlreadyExistsInfo, Res.MessageBox_CouldNotCreateDirectory, Res.MessageBox_ErrorCode_vPDF10, Res.MessageBox_ErrorCode_vPDF101,
            Res.MessageBox_ErrorCode_vPDF11, Res.MessageBox_ErrorCode_vPDF12, Res.MessageBox_ErrorCode_vPDF13, Res.MessageBox_ErrorCode_vPDF4_Pad,
            Res.MessageBox_ErrorCode_vPDF4000, Res.MessageBox_ErrorCode_vPDF5, Res.MessageBox_ErrorCode_vPDF5000, Res.MessageBox_ErrorCode_vPDF9,
            Res.MessageBox_ErrorCode_vPDFx, Res.MessageBox_NoPDFSelected, Res.MessageBox_PrintToPaperError, s.PaperPrintJobPath, s.TimeoutDirectoryExistsCheck));
        var applicationFlagService = new ApplicationFlagService(folderOperations,
            new ApplicationFlagServiceSettings(s.ApplicationFlagsBackupFilePath, s.TimeoutDirectoryExistsCheck));
        var platformInformationService = new PlatformInformationService();
        var defaultPrinter = new DefaultPrinter(s.NovaPDFPrinterName, s.OtherVirtualPdfPrinterNames);
        var toolTipService = new ToolTipService(new ToolTipServiceSettings(s.ToolTipToolPath, s.ToolTipToolDocumentPath));
        var notePageSettings = new GenerateNotePageServiceSettings(s.NotePageDocumentTargetFolder, s.NotePageToolsPath);
        // This one combine service is shared by the save queue, the upload service, the upload
        // queue, the collection service and both view models.
        var documentCombineService = new DocumentCombineService(new GenerateNotePageService(notePageSettings), notePageSettings);
        var requiredDocumentMetaDataInspector = new RequiredDocumentMetaDataInspector(userSettings);

        var diagnosisFileRepository = new DiagnosisFileRepository(new DiagnosisFileRepositorySettings(s.DatabaseLocation));
        var fileRepositoryMapper = new FileRepositoryMapper();
        // The provider itself is not passed on; only its enqueue service, runner and events are
        // handed to the application service and the view models.
        var saveToDisk = new SaveToDiskQueueServiceProvider(userSettings, new SaveToDiskQueueSettings(s.FileNameSeparator), diagnosisFileRepository,
            fileRepositoryMapper, folderOperations, requiredDocumentMetaDataInspector, documentCombineService);

        // One factory backs user info, logout, login and the upload service, so all of them use
        // the same Instance.
        var openIdConnectServiceFactory = new OpenIdConnectServiceFactory();
        var authenticatedUserInfoClient = new AuthenticatedUserInfoClient(openIdConnectServiceFactory);
        var logoutService = new LogoutService(openIdConnectServiceFactory);
        var loginFromZeroService = new LoginFromZeroService(openIdConnectServiceFactory, authenticatedUserInfoClient);

        var networkApiWrapper = new NetworkApiWrapper();
        // The upload settings pair the configured host with the live user settings; the cloud
        // status service reads its UseGarritecDocumentService flag on each tick.
        var uploadQueueSettings = new UploadQueueSettings(s.GarritecDocumentServiceHost, userSettings);
        var clientFactory = new GarritecDocumentServiceClientFactory();
        var garritecDocumentUploadService = new GarritecDocumentUploadService(openIdConnectServiceFactory, networkApiWrapper,
            clientFactory, new GarritecDocInputMapper(new PdfConverter(new FileWrap())), new ResponseMapper(),
            new GarritecDocumentUploadServiceSettings(s.GarritecDocumentServiceHost, s.GarritecDocumentServiceResource), documentCombineService);
        var upload = new UploadQueueServiceProvider(uploadQueueSettings, diagnosisFileRepository, fileRepositoryMapper,
            garritecDocumentUploadService, logoutService, documentCombineService);

        var userDataService = new UserDataService();
        var vehicleDataService = new VehicleDataService();
        var fileRepository = new FileRepository(new FileWatcherSettings(s.FolderListToScan, s.FileNameFilter, s.InternalStorageForCopiedFiles),
            userDataService, vehicleDataService,
            new OutputInstructionOverwritesService(new OutputInstructionOverwritesExtractor(
                new OutputInstructionOverwritesExtractorSettings(s.OutputInstructionsInputPath), new FileScanner(), new FileWrap()),
                new PathWrap(), new OutputInstructionOverwritesMapper()),
            new FileScanner(), new DiagnosisFilePropertyExtractor(), folderOperations);
        // Targets the same host as the upload settings and is shared by ApplicationService and the
        // cloud status service.
        var networkChecker = new NetworkChecker(networkApiWrapper, new NetworkCheckerSettings(s.GarritecDocumentServiceHost));
        var configurationPublisher = new ConfigurationPublisher(userSettings,
            new ConfigurationPublisherSettings(s.PublishSettingFileUploadEnabledPath, s.PublishSettingsForSupportCasesPath),
            folderOperations, new FileWrap(), new PathWrap());
        // ApplicationService gets the event objects of both queues rather than their providers.
        var applicationService = new ApplicationService(fileRepository, diagnosisFileRepository, networkChecker, fileRepositoryMapper,
            userSettingsRepository, userSettingsRepositoryMapper, userSettings, saveToDisk.SaveFileToDiskQueueEvents, defaultPrinter,
            configurationPublisher, upload.UploadQueueEvents);

        var installedPrintersService = new InstalledPrintersService(toolTipService, fileOperations, applicationFlagService, userSettings);
        var collectionService = new CollectionService(documentCombineService);
        var requiredUserDataHelper = new RequiredUserDataHelper(userDataService);
        var novaPrinterReinstallationMessageHandler = new NovaPrinterReinstallationMessageHandler(
            new NovaPrinterReinstallationMessageHandlerSettings(s.NovaPrinterReinstallationServiceMessagePath,
                s.NovaPrinterReinstallationServiceMessageFileNameFilter, s.ToolTipToolDocumentPath), toolTipService, fileOperations);
        // Both timers start inside these constructors, so the first checks can run on thread-pool
        // threads before the frame view model has subscribed.
        _cloudServiceStatusService = new CloudServiceStatusService(networkChecker, uploadQueueSettings);
        _pdfOutputPathStatusService = new PDFOutputPathStatusService(folderOperations, userSettings);

        // The window comes first: every dialog takes Application.Current.MainWindow as its owner.
        var window = new FrameWindowView();
        MainWindow = window;
        // The proxy gets the same instances as the frame view model, so both work on one settings
        // singleton, one set of queues and one combine service.
        var mainViewModelProxy = new MainViewModelProxy(applicationService, userSettings, upload.UploadEnqueueService,
            saveToDisk.SaveToDiskEnqueueService, toolTipService, defaultPrinter, folderOperations, fileOperations, platformInformationService,
            authenticatedUserInfoClient, collectionService, documentCombineService, fileRepository);
        // DataContext is set before Show, so the bindings resolve against the view model when the
        // window first appears.
        window.DataContext = new FrameWindowViewModel(applicationFlagService, applicationService, _cloudServiceStatusService, fileOperations,
            folderOperations, installedPrintersService, loginFromZeroService, authenticatedUserInfoClient, logoutService, mainViewModelProxy,
            novaPrinterReinstallationMessageHandler, _pdfOutputPathStatusService, platformInformationService, requiredUserDataHelper,
            saveToDisk.SaveToDiskEnqueueService, saveToDisk.SaveToDiskQueueRunner, toolTipService, upload.UploadEnqueueService,
            upload.UploadQueueEvents, upload.UploadQueueRunner, userSettings, requiredDocumentMetaDataInspector, collectionService,
            documentCombineService);
        Logger.Info("Main window created.");
        window.Show();
        // This copy's own arguments go through the same handler that later copies' arguments reach
        // through the dispatcher, but only once the window is shown.
        HandleArguments(e.Args);
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // The null-conditional call covers an exit before the field was assigned.
        _singleInstance?.Dispose();
        base.OnExit(e);
    }

    /// <summary>
    /// "--show=settings" selects the settings tab; every start, with or without arguments, shows the window.
    /// </summary>
    private static void HandleArguments(string[] args)
    {
        // A null array is treated as empty before ArgumentSolver parses it into named values.
        var arguments = new ArgumentSolver().Solve(args ?? Array.Empty<string>());
        // Any other value, or no show argument at all, leaves the selected tab as it is.
        if (arguments.Get("show") == "settings")
        {
            Messenger.Default.Send(new TabSelectionRequiredMessage(WindowTab.SettingsTab));
        }

        // This message is sent on every call, so a second start, whose arguments arrive here,
        // always asks the first copy's window to show.
        Messenger.Default.Send(new ShowWindowMessage());
    }
}
