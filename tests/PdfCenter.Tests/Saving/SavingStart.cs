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
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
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

namespace PdfCenter.Tests.Saving
{
    // The program's start for saving, printing and settings: the DB as 004 leaves it, the settings singleton from the
    // stored row, and the libraries joined into SaveToDiskQueueServiceProvider and ApplicationService.
    internal sealed class SavingStart : IDisposable
    {
        internal const string PdfPrinter = "Diagnosis PDF Printer";
        internal readonly string Dir = Path.Combine(Path.GetTempPath(), "saving_" + Guid.NewGuid().ToString("N"));
        internal readonly string Output, Marker, SupportFile;
        internal readonly UserSettingsSingleton Settings;
        internal readonly UserSettingsRepository SettingsRepository;
        internal readonly DiagnosisFileRepository Files;
        internal readonly FileRepositoryMapper Mapper = new FileRepositoryMapper();
        internal readonly DocumentCombineService Combine;
        internal readonly SaveToDiskQueueServiceProvider SaveToDisk;
        internal readonly ApplicationService App;

        internal SavingStart(Action<UserSettings> settings = null)
        {
            Output = Path.Combine(Dir, "out");
            Marker = Path.Combine(Dir, "published", "upload.enabled");
            SupportFile = Path.Combine(Dir, "published", "settings.txt");
            Directory.CreateDirectory(Dir);
            Process.Start("ln", $"-s /usr/bin/wkhtmltopdf \"{Path.Combine(Dir, "wkhtmltopdf.exe")}\"")!.WaitForExit();
            Environment.SetEnvironmentVariable("QT_QPA_PLATFORM", "offscreen");
            var db = Path.Combine(Dir, "DiagnosisFiles.sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../004_MigrateDatabaseTool/Assets/DiagnosisFiles-LastEFCore-Empty.sqlite"), db);
            new PdfCenter.Infrastructure.Database.Migrations.MigrationHelper(db).UpdateDatabase();
            using (var context = new ApplicationDbContext(db))
            {
                var row = new UserSettings { LastModified = DateTime.Now, PdfOutputPath = Output, IsAutoSaveReceivedDocument = true, DefaultPaperPrinter = "Paper Printer" };
                settings?.Invoke(row);
                context.UserSettings.Add(row);
                context.SaveChanges();
            }

            SettingsRepository = new UserSettingsRepository(new UserSettingsRepositorySettings(db));
            var settingsMapper = new UserSettingsRepositoryMapper();
            var current = settingsMapper.FromDto(SettingsRepository.CurrentSettingsSync());
            UserSettingsSingleton.Initialize(current);
            Settings = UserSettingsSingleton.Instance();
            Settings.UserSettingsUpdatedInPersistenceLayer(current);

            var folders = new FolderOperations();
            var notes = new GenerateNotePageServiceSettings(Dir, Dir);
            Combine = new DocumentCombineService(new GenerateNotePageService(notes), notes);
            Files = new DiagnosisFileRepository(new DiagnosisFileRepositorySettings(db));
            SaveToDisk = new SaveToDiskQueueServiceProvider(Settings, new SaveToDiskQueueSettings("_"), Files, Mapper, folders, null, Combine);
            var signIn = new OpenIdConnectServiceFactory();
            var host = "http://127.0.0.1:9";
            var uploadService = new GarritecDocumentUploadService(signIn, new NetworkApiWrapper(), new GarritecDocumentServiceClientFactory(),
                new GarritecDocInputMapper(new PdfConverter(new FileWrap())), new ResponseMapper(), new GarritecDocumentUploadServiceSettings(host, "documents"), Combine);
            var upload = new UploadQueueServiceProvider(new UploadQueueSettings(host, Settings), Files, Mapper, uploadService, new LogoutService(signIn), Combine);
            var incoming = new FileRepository(new FileWatcherSettings(new StringCollection { Directory.CreateDirectory(Path.Combine(Dir, "in")).FullName }, "*.pdf", Path.Combine(Dir, "copied")),
                new UserDataService(), new VehicleDataService(),
                new OutputInstructionOverwritesService(new OutputInstructionOverwritesExtractor(new OutputInstructionOverwritesExtractorSettings(Dir), new FileScanner(), new FileWrap()),
                    new PathWrap(), new OutputInstructionOverwritesMapper()),
                new FileScanner(), new DiagnosisFilePropertyExtractor(), folders);
            App = new ApplicationService(incoming, Files, new NetworkChecker(new NetworkApiWrapper(), new NetworkCheckerSettings(host)), Mapper,
                SettingsRepository, settingsMapper, Settings, SaveToDisk.SaveFileToDiskQueueEvents, new DefaultPrinter(PdfPrinter, new StringCollection()),
                new ConfigurationPublisher(Settings, new ConfigurationPublisherSettings(Marker, SupportFile), folders, new FileWrap(), new PathWrap()),
                upload.UploadQueueEvents);
        }

        // A received document registered as ApplicationService does it (FileRepositoryMapper, AddNewFile).
        internal async Task<int> Receive(string content = "%PDF-1.4\n%received\n", string orderNumber = "4711", string vin = "WDB2030461A123456")
        {
            var working = Path.Combine(Directory.CreateDirectory(Path.Combine(Dir, "copied")).FullName, "report.pdf");
            File.WriteAllText(working, content);
            return await Files.AddNewFile(Mapper.FromDomain(new IncomingDocumentModel { Filename = "report.pdf", FileExtension = ".pdf", SourcePath = working,
                WorkingPath = working, ReceivedDate = new DateTime(2026, 3, 4, 10, 0, 0), OrderNumber = orderNumber, VehicleId = vin,
                SourceApplication = DiagnosisFileSourceApplication.DAS }, Settings.CurrentSettings));
        }

        // One tick of the program's timer for saving (FrameWindowViewModel.EnqueueDequeue), then the row once it reached the state.
        internal async Task<DiagnosisFile> Save(Func<DiagnosisFile, bool> reached, Func<BaseFileModel, BaseFileModel> askUser = null)
        {
            await SaveToDisk.SaveToDiskEnqueueService.Enqueue();
            await SaveToDisk.SaveToDiskQueueRunner.Run(askUser ?? (model => throw new InvalidOperationException("no question expected")));
            return await Row(reached);
        }

        internal async Task<DiagnosisFile> Row(Func<DiagnosisFile, bool> reached)
        {
            DiagnosisFile file = null;
            for (var i = 0; i < 100 && !(file != null && reached(file)); i++)
            {
                await Task.Delay(100);
                file = (await Files.AllFiles()).Single();
            }
            Assert.True(file != null && reached(file), $"row state not reached: {file?.SavedState} {file?.PrintedState}");
            return file;
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
