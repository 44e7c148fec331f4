using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DocumentService;
using EvlelixOpenIdConnect;
using PdfCenter.ApplicationServices;
using PdfCenter.ApplicationServices.Queues;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation;
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.Database.Repositories;
using PdfCenter.Infrastructure.Network;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using SystemWrapper.IO;
using PdfCenter.Tests.Documents;
using Xunit;

namespace PdfCenter.Tests.Upload
{
    // The upload chain as the program joins it: received-document event -> ApplicationService row -> UploadQueueServiceProvider
    // -> GarritecDocumentUploadService -> document service stand-in on 127.0.0.1, signed in through the sign-in stand-in.
    [Collection(nameof(DocumentsStart))]
    public class UploadTests : IDisposable
    {
        private const string Vin = "WDB2030461A123456";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "upload_" + Guid.NewGuid().ToString("N"));
        private DocumentServiceHost _service;
        private readonly OpenIdConnectServiceFactory _signIn = new(new OpenIdConnectService("upload-token", true, "R0000;;"));
        private DiagnosisFileRepository _files;
        private UploadQueueServiceProvider _queue;
        private ApplicationService _application;
        private readonly ReceivedDocuments _received = new();

        private void Start(IGarritecDocumentServiceClientFactory clientFactory = null)
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var host = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
            port.Stop();
            _service = new DocumentServiceHost(host, "documents", "upload-token", Path.Combine(_dir, "service"));
            var db = CreateDatabase(_dir);
            var settings = SelectDocumentServiceForUpload(_dir);
            _files = new DiagnosisFileRepository(new DiagnosisFileRepositorySettings(db));
            var mapper = new FileRepositoryMapper();
            var noteSettings = new GenerateNotePageServiceSettings(_dir, _dir);
            var combine = new DocumentCombineService(new GenerateNotePageService(noteSettings), noteSettings);
            var upload = new GarritecDocumentUploadService(_signIn, new NetworkApiWrapper(), clientFactory ?? new GarritecDocumentServiceClientFactory(),
                new GarritecDocInputMapper(new PdfConverter(new FileWrap())), new ResponseMapper(),
                new GarritecDocumentUploadServiceSettings(host, "documents"), combine);
            _queue = new UploadQueueServiceProvider(new UploadQueueSettings(host, settings), _files, mapper, upload, new LogoutService(_signIn), combine);
            var saveQueue = new SaveToDiskQueueServiceProvider(settings, null, _files, mapper, null, null, combine);
            _application = new ApplicationService(_received, _files, new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings(host)), mapper,
                new UserSettingsRepository(new UserSettingsRepositorySettings(db)), new UserSettingsRepositoryMapper(), settings,
                saveQueue.SaveFileToDiskQueueEvents, new DefaultPrinter("PDF Center", new StringCollection()), null, _queue.UploadQueueEvents);
        }

        public void Dispose()
        {
            _service?.Dispose();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private static string CreateDatabase(string dir)
        {
            var template = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../004_MigrateDatabaseTool/Assets/DiagnosisFiles-LastEFCore-Empty.sqlite"));
            var db = Path.Combine(Directory.CreateDirectory(dir).FullName, "DiagnosisFiles.sqlite");
            File.Copy(template, db);
            new PdfCenter.Infrastructure.Database.Migrations.MigrationHelper(db).UpdateDatabase();
            return db;
        }

        // The settings singleton is one per process (as in DocumentsStart): each start replaces its model.
        internal static UserSettingsSingleton SelectDocumentServiceForUpload(string dir)
        {
            var singleton = UserSettingsSingleton.Instance();
            singleton.UserSettingsUpdatedInPersistenceLayer(new UserSettingsModel(1, DateTime.Now, FolderLevelOptions.Nothing, FolderLevelOptions.Nothing,
                FolderLevelOptions.Nothing, "", DuplexMode.None, false, false, true, false, dir, CloudService.DocumentArchiveService,
                false, false, false, false, 0, 0, FileNameStructure.OriginalNameOnly));
            return singleton;
        }

        private byte[] Receive(string dealerCode, string content = "%PDF-1.4\n% upload test\n")
        {
            Directory.CreateDirectory(_dir);
            var path = Path.Combine(_dir, "report.pdf");
            File.WriteAllText(path, content + Guid.NewGuid());
            _received.Raise(new IncomingDocumentModel { Filename = "report.pdf", FileExtension = ".pdf", SourcePath = path, WorkingPath = path,
                ReceivedDate = DateTime.Now, VehicleId = Vin, DealerCode = dealerCode, SourceApplication = DiagnosisFileSourceApplication.DAS });
            return File.ReadAllBytes(path);
        }

        private async Task Upload(Func<BaseFileModel, Task<BaseFileModel>> askUser = null)
        {
            await Row(file => file.UploadTrigger == UploadTrigger.Automatic);
            await _queue.UploadEnqueueService.Enqueue();
            await _queue.UploadQueueRunner.Run(askUser ?? (model => throw new InvalidOperationException("no question expected")));
        }

        private async Task<DiagnosisFile> Row(Func<DiagnosisFile, bool> reached)
        {
            DiagnosisFile file = null;
            for (var i = 0; i < 100 && !(file != null && reached(file)); i++)
            {
                await Task.Delay(100);
                file = (await _files.AllFiles()).SingleOrDefault();
            }
            Assert.True(file != null && reached(file), "row state not reached: " + file?.UploadState);
            return file;
        }

        private string Stored(string dealerCode) => Assert.Single(Directory.GetFiles(Path.Combine(_dir, "service", dealerCode, Vin)));

        [SqliteFact]
        public async Task AutomaticDocumentIsUploaded()
        {
            Start();
            var bytes = Receive("D-1000");
            await Upload();

            await Row(file => file.UploadState == UploadState.Uploaded);
            Assert.Equal(bytes, File.ReadAllBytes(Stored("D-1000")));
        }

        [SqliteFact]
        public async Task MissingDealerCodeIsAskedForAndSent()
        {
            Start();
            Receive(null);
            BaseFileModel asked = null;
            await Upload(model => { asked = model; model.UpdateDealerCode("D-2000"); return Task.FromResult(model); });

            Assert.NotNull(asked);
            Stored("D-2000");
            Assert.Equal("D-2000", (await Row(file => file.UploadState == UploadState.Uploaded)).DealerCode);
        }

        [SqliteFact]
        public async Task LoggedOutUploadWaitsForLoginThenIsUploaded()
        {
            Start();
            await _signIn.Instance.Logout();
            Receive("D-3000");
            await Upload();
            await Row(file => file.UploadState == UploadState.Unauthorized);

            new LoginFromZeroService(_signIn, new AuthenticatedUserInfoClient(_signIn)).LoginFromZero();
            _application.MissingAuthenticationSolved();
            await Row(file => file.UploadState == UploadState.WaitForRetry);
            await _queue.UploadEnqueueService.Enqueue();
            await _queue.UploadQueueRunner.Run(model => throw new InvalidOperationException());

            await Row(file => file.UploadState == UploadState.Uploaded);
            Stored("D-3000");
        }

        [SqliteFact]
        public async Task RejectedDocumentFailsWithTheStatusInItsIncident()
        {
            Start();
            Receive("D-4000", "no pdf content");
            await Upload();

            var file = await Row(row => row.UploadState == UploadState.Failed);
            Assert.Contains("BadRequest", Assert.Single(file.Incidents).FailureMessage);
        }

        [SqliteFact]
        public async Task SimulatedSuccessReplyEndsUploaded()
        {
            Start(new GarritecDocumentServiceClientFactorySimulation(new ApiFakeController { ApiFakeResult = ApiFakeResults.Success }));
            Receive("D-5000");
            await Upload();

            await Row(file => file.UploadState == UploadState.Uploaded);
        }

        private class ReceivedDocuments : IFileRepository
        {
            public event EventHandler<FileCopiedEventArgs> FileCopiedEvent;
            public event EventHandler<FileCopiedEventArgs> FileSizeErrorEvent;
            public void Raise(IncomingDocumentModel model) => FileCopiedEvent?.Invoke(this, new FileCopiedEventArgs(model));
            public OperationResultProxy<bool> CreateNonExistingDirectory(string description, string path, int timeout) => throw new NotSupportedException();
            public Task EnqueueNewFiles(List<string> allFiles, List<BaseFileModel> knownFiles) => throw new NotSupportedException();
            public void ForceEnqueue(IncomingDocumentModel model) => throw new NotSupportedException();
            public Task<List<string>> GetAllFilesFromWatchingFolders() => throw new NotSupportedException();
            public void RunFileWatcherDequeueOperation() => throw new NotSupportedException();
        }
    }
}
