/*
 * Gives the document tests a new temp folder holding a migrated SQLite database with one
 * UserSettings row shaped by the test, and the real repositories, queue providers and
 * ApplicationService built around it. A test drops PDFs with Pdf or registers rows directly with
 * Receive. It then either polls StartIncomingDequeue through Dequeue until a TaskCompletionSource
 * from Created completes, or runs one save tick with Save. Row(reached) polls the single database
 * row until a state predicate holds. Dispose removes the folder.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvlelixOpenIdConnect;
using PdfCenter.ApplicationServices;
using PdfCenter.ApplicationServices.Queues;
using PdfCenter.Domain;
using PdfCenter.Domain.DiagnosisFile;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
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

    // What the program's start (PdfCenter.UI App) does: the DB as MigrateDatabaseTool leaves it, the settings singleton from
    // UserSettingsRepository.CurrentSettingsSync() through the mapper, and the libraries joined into ApplicationService.
    internal sealed class DocumentsStart : IDisposable
    {
        /// <summary>
        /// This name is handed to DefaultPrinter as the PDF printer when App is built.
        /// </summary>
        internal const string PdfPrinter = "Diagnosis PDF Printer";
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so each instance gets its own folder.
        /// </summary>
        internal readonly string Dir = Path.Combine(Path.GetTempPath(), "documents_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Watched is the folder FileRepository watches for *.pdf, and Meta is where the
        /// output-instruction extractor looks. Output is the row's PdfOutputPath and is not created
        /// here. Marker and SupportFile go to ConfigurationPublisher.
        /// </summary>
        internal readonly string Watched, Meta, Output, Marker, SupportFile;
        internal readonly UserSettingsSingleton Settings;
        internal readonly UserSettingsRepository SettingsRepository;
        internal readonly DiagnosisFileRepository Files;
        internal readonly FileRepositoryMapper Mapper = new FileRepositoryMapper();
        internal readonly DocumentCombineService Combine;
        internal readonly SaveToDiskQueueServiceProvider SaveToDisk;
        internal readonly UploadQueueServiceProvider Upload;
        internal readonly ApplicationService App;

        // The saving tests' row: automatic saving to a paper printer, no cloud service.
        internal static DocumentsStart Saving(Action<UserSettings> settings = null) => new DocumentsStart(s =>
        {
            // The test's own action runs after the defaults, so it can override any of them. For
            // example, s => s.CloudService = CloudService.DocumentArchiveService turns the cloud
            // service back on.
            s.CloudService = CloudService.None; s.IsAutoSaveReceivedDocument = true; s.DefaultPaperPrinter = "Paper Printer"; settings?.Invoke(s);
        });

        /// <summary>
        /// One host string feeds the network checker, the upload queue and the upload service, so
        /// all three talk to the same address. Passing incoming or signIn replaces the file watcher
        /// or the sign-in factory that is built by default.
        /// </summary>
        internal DocumentsStart(Action<UserSettings> settings = null, Action<DocumentsStart> beforeStart = null, IFileRepository incoming = null,
            string host = "http://127.0.0.1:9", OpenIdConnectServiceFactory signIn = null)
        {
            Watched = Directory.CreateDirectory(Path.Combine(Dir, "in")).FullName;
            Meta = Directory.CreateDirectory(Path.Combine(Dir, "meta")).FullName;
            var storage = Directory.CreateDirectory(Path.Combine(Dir, "copied")).FullName;
            Output = Path.Combine(Dir, "out");
            Marker = Path.Combine(Dir, "published", "upload.enabled");
            SupportFile = Path.Combine(Dir, "published", "settings.txt");
            // Links the system wkhtmltopdf under an .exe name inside Dir, the folder handed to
            // GenerateNotePageServiceSettings below. WaitForExit makes sure the link exists before
            // anything uses it.
            Process.Start("ln", $"-s /usr/bin/wkhtmltopdf \"{Path.Combine(Dir, "wkhtmltopdf.exe")}\"")!.WaitForExit();
            // Lets a Qt program such as wkhtmltopdf run without a display.
            Environment.SetEnvironmentVariable("QT_QPA_PLATFORM", "offscreen");
            // Runs once the folders exist and before the database and services are built, so a
            // test can place files or set the environment first.
            beforeStart?.Invoke(this);
            var db = Path.Combine(Dir, "DiagnosisFiles.sqlite");
            // The template sits five levels above the test output folder. File.Copy throws if the
            // target exists, which cannot happen in a new Dir.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../MigrateDatabaseTool/Assets/DiagnosisFiles-LastEFCore-Empty.sqlite"), db);
            new PdfCenter.Infrastructure.Database.Migrations.MigrationHelper(db).UpdateDatabase();
            using (var context = new ApplicationDbContext(db))
            {
                // By default the row uses Output and the archive cloud service, and the settings
                // action may change anything before the row is saved.
                var row = new UserSettings { LastModified = DateTime.Now, PdfOutputPath = Output, CloudService = CloudService.DocumentArchiveService };
                settings?.Invoke(row);
                context.UserSettings.Add(row);
                context.SaveChanges();
            }

            SettingsRepository = new UserSettingsRepository(new UserSettingsRepositorySettings(db));
            var settingsMapper = new UserSettingsRepositoryMapper();
            // The singleton is built from the row as read back and mapped, not from the object
            // added above, so it holds exactly what was saved.
            var current = settingsMapper.FromDto(SettingsRepository.CurrentSettingsSync());
            UserSettingsSingleton.Initialize(current);
            Settings = UserSettingsSingleton.Instance();
            Settings.UserSettingsUpdatedInPersistenceLayer(current); // one singleton per process, so a later start replaces it

            var folders = new FolderOperations();
            var notes = new GenerateNotePageServiceSettings(Dir, Dir);
            Combine = new DocumentCombineService(new GenerateNotePageService(notes), notes);
            Files = new DiagnosisFileRepository(new DiagnosisFileRepositorySettings(db));
            SaveToDisk = new SaveToDiskQueueServiceProvider(Settings, new SaveToDiskQueueSettings("_"), Files, Mapper, folders, null, Combine);
            // The same factory is handed to both the upload service and LogoutService.
            signIn ??= new OpenIdConnectServiceFactory();
            var uploadService = new GarritecDocumentUploadService(signIn, new NetworkApiWrapper(), new GarritecDocumentServiceClientFactory(),
                new GarritecDocInputMapper(new PdfConverter(new FileWrap())), new ResponseMapper(), new GarritecDocumentUploadServiceSettings(host, "documents"), Combine);
            Upload = new UploadQueueServiceProvider(new UploadQueueSettings(host, Settings), Files, Mapper, uploadService, new LogoutService(signIn), Combine);
            // The default watcher copies received PDFs into the copied folder and takes output
            // instruction overwrites from Meta.
            incoming ??= new FileRepository(new FileWatcherSettings(new StringCollection { Watched }, "*.pdf", storage),
                new UserDataService(), new VehicleDataService(),
                new OutputInstructionOverwritesService(new OutputInstructionOverwritesExtractor(new OutputInstructionOverwritesExtractorSettings(Meta), new FileScanner(), new FileWrap()),
                    new PathWrap(), new OutputInstructionOverwritesMapper()),
                new FileScanner(), new DiagnosisFilePropertyExtractor(), folders);
            App = new ApplicationService(incoming, Files, new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings(host)), Mapper,
                SettingsRepository, settingsMapper, Settings, SaveToDisk.SaveFileToDiskQueueEvents, new DefaultPrinter(PdfPrinter, new StringCollection()),
                new ConfigurationPublisher(Settings, new ConfigurationPublisherSettings(Marker, SupportFile), folders, new FileWrap(), new PathWrap()),
                Upload.UploadQueueEvents);
        }

        // The program calls StartIncomingDequeue every 5 s; here until the awaited event came.
        internal async Task<T> Dequeue<T>(TaskCompletionSource<T> raised, int seconds = 30)
        {
            // With the default 30 seconds this makes up to 120 calls, 250 ms apart, and stops as
            // soon as the event has completed the task.
            for (var i = 0; i < seconds * 4 && !raised.Task.IsCompleted; i++)
            {
                App.StartIncomingDequeue();
                await Task.Delay(250);
            }
            Assert.True(raised.Task.IsCompleted, "event not raised");
            // Result does not block here, because the assertion above has already made sure the
            // task completed.
            return raised.Task.Result;
        }

        internal TaskCompletionSource<DocumentEntryCreatedInDatabaseEventArgs> Created()
        {
            var raised = new TaskCompletionSource<DocumentEntryCreatedInDatabaseEventArgs>();
            // TrySetResult keeps only the first event and ignores later ones. Call this before the
            // file is dropped so the event cannot come too early.
            App.DocumentEntryCreatedInDatabase += (_, e) => raised.TrySetResult(e);
            return raised;
        }

        internal string Pdf(string name, string content = "%PDF-1.4\n%received\n")
        {
            var path = Path.Combine(Watched, name);
            // The content is only a PDF header line plus a text line, not a full PDF.
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Assert.Single fails unless the database holds exactly one row.
        /// </summary>
        internal async Task<DiagnosisFile> Row() => Assert.Single(await Files.AllFiles());

        // A received document registered as ApplicationService does it (FileRepositoryMapper, AddNewFile).
        internal async Task<int> Receive(string content = "%PDF-1.4\n%received\n", string orderNumber = "4711", string vin = "WDB2030461A123456")
        {
            // Skips the watcher and writes report.pdf straight into the copied folder. Every call
            // overwrites the same file.
            var working = Path.Combine(Dir, "copied", "report.pdf");
            File.WriteAllText(working, content);
            // The row is built with the settings the singleton holds at the time of the call.
            return await Files.AddNewFile(Mapper.FromDomain(new IncomingDocumentModel { Filename = "report.pdf", FileExtension = ".pdf", SourcePath = working,
                WorkingPath = working, ReceivedDate = new DateTime(2026, 3, 4, 10, 0, 0), OrderNumber = orderNumber, VehicleId = vin,
                SourceApplication = DiagnosisFileSourceApplication.DAS }, Settings.CurrentSettings));
        }

        // One tick of the program's timer for saving (FrameWindowViewModel.EnqueueDequeue), then the row once it reached the state.
        internal async Task<DiagnosisFile> Save(Func<DiagnosisFile, bool> reached, Func<BaseFileModel, BaseFileModel> askUser = null)
        {
            await SaveToDisk.SaveToDiskEnqueueService.Enqueue();
            // The default callback throws InvalidOperationException, for tests that expect the
            // runner to ask no question.
            await SaveToDisk.SaveToDiskQueueRunner.Run(askUser ?? (model => throw new InvalidOperationException("no question expected")));
            return await Row(reached);
        }

        internal async Task<DiagnosisFile> Row(Func<DiagnosisFile, bool> reached)
        {
            DiagnosisFile file = null;
            // Polls up to 100 times, 100 ms apart, so about 10 seconds. SingleOrDefault throws if
            // more than one row exists.
            for (var i = 0; i < 100 && !(file != null && reached(file)); i++)
            {
                await Task.Delay(100);
                file = (await Files.AllFiles()).SingleOrDefault();
            }
            // The message shows the saved, printed and upload states of the last row read, to show
            // where it stopped.
            Assert.True(file != null && reached(file), $"row state not reached: {file?.SavedState} {file?.PrintedState} {file?.UploadState}");
            return file;
        }

        public void Dispose()
        {
            // An IOException during cleanup is ignored so it does not fail the test. Other
            // exceptions still propagate.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
