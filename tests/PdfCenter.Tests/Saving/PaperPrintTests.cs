/*
 * Runs paper printing the way the UI does, against a real PdfPrinterBridge process taken from the
 * test output folder. Print starts the bridge with its jobs folder, output folder and known
 * printers in its environment. It then receives a document, marks it as printing, prints it
 * through DocumentService and FileOperationHelper, records it as printed or failed with an
 * incident, and waits for the row to leave the printing state. The bridge is killed whatever the
 * outcome. One case has no bridge process; instead a task takes the job and stops, to show that
 * the print gives up with the message from the settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Tests.Documents;
using Xunit;

namespace PdfCenter.Tests.Saving
{
    // Printing as BaseFileViewModel.Print runs it: DocumentService -> FileOperationHelper -> job folder of the
    // PDF printer bridge stand-in (started here as the device host), then the print state through ApplicationService.
    [Collection(nameof(DocumentsStart))]
    public class PaperPrintTests
    {
        private static async Task<(bool Success, BaseFileModel Row)> Print(DocumentsStart start, string content)
        {
            var jobs = Path.Combine(start.Dir, "jobs");
            var info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PdfPrinterBridge.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["PDFPRINTERBRIDGE_JOBS"] = jobs;
            info.EnvironmentVariables["PDFPRINTERBRIDGE_OUTPUT"] = Path.Combine(start.Dir, "printed");
            info.EnvironmentVariables["PDFPRINTERBRIDGE_PRINTERS"] = "Paper Printer";
            using var bridge = Process.Start(info);
            try
            {
                // The settings point at the bridge program and share the bridge's jobs folder. The
                // last test shows that x comes back as the error message when a job never
                // finishes.
                var helper = new FileOperationHelper(new FolderOperations(), new FileOperationHelperSettings(info.FileName, "", "", "", "", "", "", "", "", "", "", "", "", "x", "", "{0}", jobs, 5000));
                var model = start.Mapper.FromDto(await start.Files.GetFileById(await start.Receive(content)));
                // BaseFileViewModel.Print's steps (the view model itself needs WPF to take the update events).
                await start.App.FilePrinting(model.Id);
                var result = await new global::PdfCenter.UI.Helper.Services.DocumentService(new FolderOperations(), helper, start.Settings, start.Combine).PrintDocument(model);
                if (result.Success)
                    await start.App.FilePrinted(model.Id);
                else
                    await start.App.FilePrintFailed(model.Id, new List<IncidentModel> { new IncidentModel(DateTime.Now, "Message: " + result.ErrorMessage, FailedOperationType.Printing, 0) });
                // Waits until the stored print state is no longer Printing, so the row reflects
                // FilePrinted or FilePrintFailed.
                return (result.Success, start.Mapper.FromDto(await start.Row(file => file.PrintedState != PrintState.Printing)));
            }
            finally
            {
                // The bridge is killed even when printing fails, so no bridge process outlives the
                // test.
                bridge.Kill();
            }
        }

        [SqliteFact]
        public async Task PrintThroughBridge_EndsPrinted()
        {
            using var start = DocumentsStart.Saving();

            var (success, row) = await Print(start, "%PDF-1.4\n%paper\n");

            Assert.True(success);
            Assert.Equal(PrintState.Printed, row.PrintedState);
            // The bridge writes what it printed to its output folder under the document name, so
            // the bytes must match what was received.
            Assert.Equal("%PDF-1.4\n%paper\n", File.ReadAllText(Path.Combine(start.Dir, "printed", "report.pdf")));
        }

        [Fact]
        public async Task BridgeStoppingAfterTakingTheJob_EndsFailedInTime()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "print_" + Guid.NewGuid().ToString("N"))).FullName;
            var jobs = Directory.CreateDirectory(Path.Combine(dir, "jobs")).FullName;
            File.WriteAllText(Path.Combine(dir, "report.pdf"), "%PDF-1.4\n%paper\n");
            // The bridge marks the job as running and then stops, so no result file comes.
            _ = Task.Run(async () =>
            {
                string job;
                // Polls every 100 ms until the helper has written a job file, then marks the job
                // as running with a .run file next to it.
                while ((job = Directory.GetFiles(jobs, "*.job").FirstOrDefault()) == null)
                    await Task.Delay(100);
                File.WriteAllText(job + ".run", "");
            });
            // No bridge process is started, so the helper only ever sees a job marked as running
            // and never gets a result.
            var helper = new FileOperationHelper(new FolderOperations(), new FileOperationHelperSettings(Path.Combine(dir, "no-bridge.exe"), "", "", "", "", "", "", "", "", "", "", "", "", "x", "", "{0}", jobs, 5000));

            var print = Task.Run(() => helper.PrintDocument(Path.Combine(dir, "report.pdf"), "Paper Printer", DuplexMode.None));

            // The print must end on its own within four minutes and fail with x, the message from
            // the settings.
            Assert.Same(print, await Task.WhenAny(print, Task.Delay(TimeSpan.FromMinutes(4))));
            Assert.Equal((false, "x"), (print.Result.Success, print.Result.ErrorMessage));
            Directory.Delete(dir, true);
        }

        [SqliteFact]
        public async Task UnknownPrinter_EndsFailedWithIncident()
        {
            // The bridge knows only Paper Printer, so a default of Unknown Printer makes the print
            // fail and one incident is stored.
            using var start = DocumentsStart.Saving(s => s.DefaultPaperPrinter = "Unknown Printer");

            var (success, row) = await Print(start, "%PDF-1.4\n%paper\n");

            Assert.False(success);
            Assert.Equal(PrintState.Failed, row.PrintedState);
            Assert.Single(row.Incidents);
        }
    }
}
