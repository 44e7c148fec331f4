using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using EvlelixOpenIdConnect;
using PdfCenter.ApplicationServices;
using PdfCenter.ApplicationServices.Queues;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.Queue;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper;
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.UploadQueue;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.Database.Repositories;
using PdfCenter.Infrastructure.ElveLin;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.SaveToDiskQueue;
using PdfCenter.Infrastructure.Network;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using SystemWrapper.IO;
using Xunit;

namespace PdfCenter.Tests.Documents
{
    // The VCTX port and the settings singleton are shared by the process: these tests run alone.
    [CollectionDefinition(nameof(DocumentsStart), DisableParallelization = true)]
    public class DocumentsCollection { }

    public sealed class SqliteFactAttribute : FactAttribute
    {
        public SqliteFactAttribute()
        {
            if (RuntimeInformation.ProcessArchitecture != Architecture.X64) Skip = "SQLite interop exists for linux-x64 only";
        }
    }

    // What the program's start (012 App) does for the received-document jobs: the DB as 004 leaves it, the settings
    // singleton from UserSettingsRepository.CurrentSettingsSync() through the mapper, and the libraries joined into ApplicationService.
    internal sealed class DocumentsStart : IDisposable
    {
        internal readonly string Dir = Path.Combine(Path.GetTempPath(), "documents_" + Guid.NewGuid().ToString("N"));
        internal readonly string Watched, Meta, Marker;
        internal readonly DiagnosisFileRepository Files;
        internal readonly FileRepository Incoming;
        internal readonly ApplicationService App;
        internal readonly UserSettingsSingleton Settings;

        internal DocumentsStart(Action<UserSettings> settings = null, Action<DocumentsStart> beforeStart = null)
        {
            Watched = Directory.CreateDirectory(Path.Combine(Dir, "in")).FullName;
            Meta = Directory.CreateDirectory(Path.Combine(Dir, "meta")).FullName;
            var storage = Directory.CreateDirectory(Path.Combine(Dir, "copied")).FullName;
            Marker = Path.Combine(Dir, "published", "upload.enabled");
            beforeStart?.Invoke(this);
            var db = Path.Combine(Dir, "DiagnosisFiles.sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../004_MigrateDatabaseTool/Assets/DiagnosisFiles-LastEFCore-Empty.sqlite"), db);
            new PdfCenter.Infrastructure.Database.Migrations.MigrationHelper(db).UpdateDatabase();
            using (var context = new ApplicationDbContext(db))
            {
                var row = new UserSettings { LastModified = DateTime.Now, PdfOutputPath = Path.Combine(Dir, "out"), CloudService = CloudService.DocumentArchiveService };
                settings?.Invoke(row);
                context.UserSettings.Add(row);
                context.SaveChanges();
            }

            var settingsRepository = new UserSettingsRepository(new UserSettingsRepositorySettings(db));
            var settingsMapper = new UserSettingsRepositoryMapper();
            var current = settingsMapper.FromDto(settingsRepository.CurrentSettingsSync());
            UserSettingsSingleton.Initialize(current);
            Settings = UserSettingsSingleton.Instance();
            Settings.UserSettingsUpdatedInPersistenceLayer(current); // one singleton per process, so a later start replaces it

            var folders = new FolderOperations();
            var notes = new GenerateNotePageServiceSettings(Dir, Dir);
            var combine = new DocumentCombineService(new GenerateNotePageService(notes), notes);
            Files = new DiagnosisFileRepository(new DiagnosisFileRepositorySettings(db));
            var mapper = new FileRepositoryMapper();
            var saveToDisk = new SaveToDiskQueueServiceProvider(Settings, new SaveToDiskQueueSettings("_"), Files, mapper, folders, null, combine);
            var signIn = new OpenIdConnectServiceFactory();
            var host = "http://127.0.0.1:9";
            var uploadService = new GarritecDocumentUploadService(signIn, new NetworkApiWrapper(), new GarritecDocumentServiceClientFactory(),
                new GarritecDocInputMapper(new PdfConverter(new FileWrap())), new ResponseMapper(), new GarritecDocumentUploadServiceSettings(host, "documents"), combine);
            var upload = new UploadQueueServiceProvider(new UploadQueueSettings(host, Settings), Files, mapper, uploadService, new LogoutService(signIn), combine);
            Incoming = new FileRepository(new FileWatcherSettings(new StringCollection { Watched }, "*.pdf", storage),
                new UserDataService(), new VehicleDataService(),
                new OutputInstructionOverwritesService(new OutputInstructionOverwritesExtractor(new OutputInstructionOverwritesExtractorSettings(Meta), new FileScanner(), new FileWrap()),
                    new PathWrap(), new OutputInstructionOverwritesMapper()),
                new FileScanner(), new DiagnosisFilePropertyExtractor(), folders);
            App = new ApplicationService(Incoming, Files, new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings(host)), mapper,
                settingsRepository, settingsMapper, Settings, saveToDisk.SaveFileToDiskQueueEvents, new DefaultPrinter("PDF Center", new StringCollection()),
                new ConfigurationPublisher(Settings, new ConfigurationPublisherSettings(Marker, Path.Combine(Dir, "published", "settings.txt")), folders, new FileWrap(), new PathWrap()),
                upload.UploadQueueEvents);
        }

        // The program calls StartIncomingDequeue every 5 s; here until the awaited event came.
        internal async Task<T> Dequeue<T>(TaskCompletionSource<T> raised, int seconds = 30)
        {
            for (var i = 0; i < seconds * 4 && !raised.Task.IsCompleted; i++)
            {
                App.StartIncomingDequeue();
                await Task.Delay(250);
            }
            Assert.True(raised.Task.IsCompleted, "event not raised");
            return raised.Task.Result;
        }

        internal TaskCompletionSource<DocumentEntryCreatedInDatabaseEventArgs> Created()
        {
            var raised = new TaskCompletionSource<DocumentEntryCreatedInDatabaseEventArgs>();
            App.DocumentEntryCreatedInDatabase += (_, e) => raised.TrySetResult(e);
            return raised;
        }

        internal string Pdf(string name, string content = "%PDF-1.4\n%received\n")
        {
            var path = Path.Combine(Watched, name);
            File.WriteAllText(path, content);
            return path;
        }

        internal async Task<DiagnosisFile> Row() => Assert.Single(await Files.AllFiles());

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
