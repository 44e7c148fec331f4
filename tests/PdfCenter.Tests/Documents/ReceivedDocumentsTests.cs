/*
 * Runs document intake end to end through the DocumentsStart fixture. A PDF is dropped into the
 * watched folder, the app scans and dequeues it, and each test then checks the database row and
 * the events that were raised. Most tests follow the same order: get the wait for the creation or
 * denial event first, drop or scan, await that wait through Dequeue, then read the row. Diagnosis
 * context comes from a VctxServer fed by a JSON file, or is missing when no service answers or a
 * silent one does. A last class checks that application flags survive a save and a reload.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.ApplicationFlags;
using VctxService;
using Xunit;

namespace PdfCenter.Tests.Documents
{
    [Collection(nameof(DocumentsStart))]
    public class ReceivedDocumentsTests
    {
        [SqliteFact]
        public async Task DroppedPdfGetsRowWithDiagnosisContext()
        {
            using var start = new DocumentsStart();
            var context = Path.Combine(start.Dir, "vctx.json");
            // Each top-level key answers one context request: the vehicle part carries Vin and
            // Odometer, and the user part carries WsCode and OrderNr. The assertion below expects
            // them as VehicleId, Odometer, DealerCode and OrderNumber.
            File.WriteAllText(context, "{\"GetVehicleContext\":{\"Vin\":\"WDB9630321L123456\",\"Odometer\":\"120000\"},"
                                       + "\"GetUserContext\":{\"WsCode\":\"D-4711\",\"OrderNr\":\"A-815\"}}");
            using var vctx = new VctxServer(context);
            vctx.Start();
            // The wait is taken before the PDF is dropped, so the creation event cannot fire
            // before anything is waiting for it.
            var created = start.Created();

            start.Pdf("report.pdf");
            var e = await start.Dequeue(created);

            var row = await start.Row();
            Assert.Equal(("WDB9630321L123456", "A-815", "D-4711", "120000"), (row.VehicleId, row.OrderNumber, row.DealerCode, row.Odometer));
            // The event and the row must name the same entry, and the working copy the row points
            // at must exist on disk.
            Assert.Equal(row.Id, e.BaseFileModel.Id);
            Assert.True(File.Exists(row.WorkingPath));
        }

        [SqliteFact]
        public async Task DroppedPdfWithServiceDownGetsRowWithoutContext()
        {
            using var start = new DocumentsStart();
            var created = start.Created();

            start.Pdf("report.pdf");
            await start.Dequeue(created);

            // No context server runs here, yet intake must still create the row, without dealer
            // and order data, and leave it in the New upload state.
            var row = await start.Row();
            Assert.Null(row.DealerCode);
            Assert.Null(row.OrderNumber);
            Assert.Equal(UploadState.New, row.UploadState);
        }

        [SqliteFact]
        public async Task DroppedPdfWithServiceSilentGetsRowWithoutContext()
        {
            using var start = new DocumentsStart();
            // Connections to it are taken into the backlog, and no reply ever comes.
            var silent = new TcpListener(IPAddress.Loopback, 9204);
            silent.Start();
            // The listener is stopped in finally so the port is released even when an assertion
            // fails.
            try
            {
                var created = start.Created();

                start.Pdf("report.pdf");
                await start.Dequeue(created);

                // The row arriving at all, with no order number, shows that intake did not wait
                // forever for a reply.
                Assert.Null((await start.Row()).OrderNumber);
            }
            finally
            {
                silent.Stop();
            }
        }

        [SqliteFact]
        public async Task MetaFileOverridesPrintAndSave()
        {
            // Auto-save is off in the settings and the PDF is in place before the app starts, so
            // only the meta file can bring the automatic save that the last assertion expects.
            using var start = new DocumentsStart(settings => settings.IsAutoSaveReceivedDocument = false, _ => _.Pdf("report.pdf"));
            // The meta file names the PDF it belongs to, and its Print and GeneratePdf values are
            // what the two assertions trace back to. The trailing comma is part of this input, and
            // the assertions need the file to be read anyway.
            File.WriteAllText(Path.Combine(start.Meta, "report.meta"), "{\"PdfFilename\":\"report.pdf\",\"Print\":true,\"GeneratePdf\":true,}");
            var created = start.Created();

            await start.App.ScanAndSendNewFilesToIncomingQueue();
            var e = await start.Dequeue(created);

            Assert.True(e.OverwritePrintSetting);
            Assert.Equal(SaveTrigger.Automatic, (await start.Row()).SaveTrigger);
        }

        [SqliteFact]
        public async Task StartupScanRegistersFilesOnce()
        {
            // Both files exist before start, so every scan below sees them, and the test proves
            // each is registered once rather than once per scan.
            using var start = new DocumentsStart(beforeStart: _ => { _.Pdf("first.pdf"); _.Pdf("second.pdf"); });
            var count = 0;
            start.App.DocumentEntryCreatedInDatabase += (_, _) => count++;

            // There are two scans. Each one polls the dequeue up to 40 times with 250 ms pauses,
            // about 10 s, until both rows exist, and the second scan must add nothing.
            for (var scan = 0; scan < 2; scan++)
            {
                await start.App.ScanAndSendNewFilesToIncomingQueue();
                for (var i = 0; i < 40 && (await start.Files.AllFiles()).Count() < 2; i++)
                {
                    start.App.StartIncomingDequeue();
                    await Task.Delay(250);
                }
            }
            // One more dequeue and a 1.5 s wait give a duplicate entry from the second scan time
            // to appear before the count is checked.
            start.App.StartIncomingDequeue();
            await Task.Delay(1500);

            Assert.Equal(new[] { "first.pdf", "second.pdf" }, (await start.Files.AllFiles()).Select(f => f.Filename).OrderBy(n => n));
            Assert.Equal(2, count);
        }

        [SqliteFact]
        public async Task UserActionsAreStoredAndAnnounced()
        {
            using var start = new DocumentsStart(beforeStart: _ => _.Pdf("report.pdf"));
            var created = start.Created();
            await start.App.ScanAndSendNewFilesToIncomingQueue();
            var id = (await start.Dequeue(created)).BaseFileModel.Id;
            var updates = 0;
            // The handler is added only after creation and filters by id, so each of the three
            // actions below must add one update.
            start.App.DocumentEntryUpdatedInDatabase += (_, e) => { if (e.BaseFileModel.Id == id) updates++; };

            await start.App.FileCollected(id);
            await start.App.InsertOrUpdateNote(id, new NoteModel("brake pads worn", DateTime.Now));
            await start.App.UpdateUserCorrectedData(id, "A-1", "D-2", "WDB9630321L654321", "checked");

            var row = await start.Row();
            Assert.Equal(3, updates);
            Assert.Equal(CollectedState.Collected, row.CollectedState);
            Assert.Equal("brake pads worn", Assert.Single(row.Notes).Content);
            Assert.Equal(("A-1", "D-2", "WDB9630321L654321", "checked"), (row.OrderNumber, row.DealerCode, row.VehicleId, row.UserInput));
        }

        [SqliteFact]
        public void PublishingWritesUploadMarkerOnlyWhenAsked()
        {
            using (var start = new DocumentsStart())
            {
                // The marker is planted under default settings to show that publishing removes an
                // existing one.
                Directory.CreateDirectory(Path.GetDirectoryName(start.Marker));
                File.WriteAllText(start.Marker, "Enabled");
                start.App.PublishCurrentSettings();
                Assert.False(File.Exists(start.Marker));
            }
            // Order number as the second folder level is the setting that makes publishing write
            // the marker with Enabled.
            using (var start = new DocumentsStart(settings => settings.PdfOutputPathSubLevelTwo = FolderLevelOptions.OrderNumber))
            {
                start.App.PublishCurrentSettings();
                Assert.Equal("Enabled", File.ReadAllText(start.Marker));
            }
        }
    }

    [Collection(nameof(DocumentsStart))]
    public class ReceivedEmptyDocumentTests
    {
        // Without a ".ready" marker an empty file is given 120 s to grow before it is denied.
        [SqliteFact]
        public async Task EmptyFileIsDenied()
        {
            // The second Pdf argument is the content, so an empty string gives a zero-byte file.
            using var start = new DocumentsStart(beforeStart: _ => _.Pdf("empty.pdf", ""));
            var denied = new TaskCompletionSource<FileCopiedEventArgs>();
            start.App.DocumentEntryDeniedInDatabase += (_, e) => denied.TrySetResult(e);

            await start.App.ScanAndSendNewFilesToIncomingQueue();
            // A wait of 180 s leaves room beyond the 120 s growth period before the denial
            // arrives.
            var e = await start.Dequeue(denied, 180);

            Assert.Equal("empty.pdf", e.IncomingDocumentModel.Filename);
            // A denied file leaves no row behind.
            Assert.Empty(await start.Files.AllFiles());
        }
    }

    public class ApplicationFlagsTests
    {
        [Fact]
        public void FlagsRoundTripAndMissingFileGivesDefaults()
        {
            // The flags file sits two levels below a fresh folder, and the File.Exists check
            // further down shows that loading creates the missing folders and the file.
            var path = Path.Combine(Path.GetTempPath(), "flags_" + Guid.NewGuid().ToString("N"), "config", "app.flags");
            var settings = new ApplicationFlagServiceSettings(path, 5000);

            // Loading when no file exists gives default flags and writes the file.
            var defaults = new ApplicationFlagService(new FolderOperations(), settings).LoadApplicationFlags();
            Assert.False(defaults.SettingsNoticed);
            Assert.True(File.Exists(path));

            // Each step uses a new service, so the loaded values come from the file and not from
            // the instance that saved them.
            new ApplicationFlagService(new FolderOperations(), settings).SaveApplicationFlags(new ApplicationFlags
                { SettingsNoticed = true, MigrationInfo = new MigrationInfo { InfoAlreadyShown = true, Type = UserSettingsMigrationType.SaveAndPrint } });
            var loaded = new ApplicationFlagService(new FolderOperations(), settings).LoadApplicationFlags();

            Assert.True(loaded.SettingsNoticed);
            Assert.Equal(UserSettingsMigrationType.SaveAndPrint, loaded.MigrationInfo.Type);
            // Two levels up from the flags file is the flags_ folder, so the whole tree is
            // removed.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(path)), true);
        }
    }
}
