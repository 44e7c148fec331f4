/*
 * Checks that saving user settings through the application service updates the stored settings
 * row, the in-memory settings, the system default printer and the files written beside them. It
 * also checks that a save still succeeds when the settings table has no row. Both tests build a
 * saving harness from DocumentsStart, read the current row, map it to a model, change it, pass it
 * to UpdateUserSettings, then read the row back.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PdfCenter.ApplicationServices;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Tests.Documents;
using Xunit;

namespace PdfCenter.Tests.Saving
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other, so no other test
    /// of that collection changes these environment variables and files at the same time.
    /// </summary>
    [Collection(nameof(DocumentsStart))]
    public class UserSettingsSaveTests
    {
        [SqliteFact]
        public async Task SavingSettings_ChangesRowSingletonDefaultPrinterAndPublishedFiles()
        {
            using var start = DocumentsStart.Saving();
            var printerFile = Path.Combine(start.Dir, "default-printer");
            // The printer file starts out naming another printer, so the later assertions can tell
            // the PDF printer apart from the restored previous default.
            File.WriteAllText(printerFile, "Office Laser");
            // Points the print spooler at the printer file and lists two printers; both variables
            // are process-wide, which is why finally clears them.
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", printerFile);
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_PRINTERS", "Diagnosis PDF Printer;Office Laser");
            try
            {
                var model = new UserSettingsRepositoryMapper().FromDto(await start.SettingsRepository.CurrentSettings());
                var newOutput = Path.Combine(start.Dir, "archive");
                model.UpdatePdfOutputPath(newOutput);
                model.UpdatePdfOutputPathSubLevelOne(FolderLevelOptions.OrderNumber);
                model.UpdateSetDiagnosisPdfPrinterAsDefaultPrinter(true);

                await start.App.UpdateUserSettings(model);

                var row = await start.SettingsRepository.CurrentSettings();
                Assert.Equal(newOutput, row.PdfOutputPath);
                Assert.True(row.SetDiagnosisPdfPrinterAsDefaultPrinter);
                Assert.Equal(newOutput, start.Settings.CurrentSettings.PdfOutputPath);
                // Enabling the option writes DocumentsStart.PdfPrinter into the printer file in
                // place of Office Laser.
                Assert.Equal(DocumentsStart.PdfPrinter, File.ReadAllText(printerFile).Trim());
                Assert.Equal("Enabled", File.ReadAllText(start.Marker));
                Assert.Contains(newOutput, File.ReadAllText(start.SupportFile));

                // Turning the option off again must put back the printer that was default before,
                // Office Laser, so the first save has to remember it.
                model.UpdateSetDiagnosisPdfPrinterAsDefaultPrinter(false);
                await start.App.UpdateUserSettings(model);
                Assert.Equal("Office Laser", File.ReadAllText(printerFile).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", null);
                Environment.SetEnvironmentVariable("PRINT_SPOOLER_PRINTERS", null);
            }
        }

        [SqliteFact]
        public async Task SavingSettingsWhenTheTableIsEmptyWritesTheRow()
        {
            using var start = DocumentsStart.Saving();
            // The model is read while the row still exists; after the delete below it holds the
            // only copy of those values.
            var model = new UserSettingsRepositoryMapper().FromDto(await start.SettingsRepository.CurrentSettings());
            // A separate context on the same SQLite file empties the table without going through
            // the application.
            using (var context = new ApplicationDbContext(Path.Combine(start.Dir, "DiagnosisFiles.sqlite")))
            {
                context.UserSettings.RemoveRange(context.UserSettings);
                context.SaveChanges();
            }

            await start.App.UpdateUserSettings(model);

            // The null-conditional covers CurrentSettings returning null, so a missing row fails
            // the equality instead of throwing.
            Assert.Equal(start.Output, (await start.SettingsRepository.CurrentSettings())?.PdfOutputPath);
        }
    }
}
