/*
 * Runs the MigrateDatabaseTool program inside the test process and checks what it leaves behind.
 * RunTool points the tool's application settings at a temp folder for this test and invokes its
 * entry point. The tests then open the resulting SQLite database with ApplicationDbContext and
 * check the migration history, imported or default user settings, printer handling on a pad, and
 * housekeeping. Every run rewrites the same static settings object, and the pad runs set
 * process-wide environment variables. Those are why the class joins a shared collection.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using MigrateDatabaseTool.DB;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using Xunit;

namespace PdfCenter.Tests.Deployment
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so two tests never rewrite the
    /// shared settings object or the environment variables at the same time.
    /// </summary>
    [Collection("DiagnosisPlatformEnvironment")]
    public class MigrateDatabaseToolTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own Guid folder
        /// and starts with no database.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "MigrateDatabaseToolTests", Guid.NewGuid().ToString());
        private string Db => Path.Combine(_dir, "data", "DiagnosisFiles.sqlite");
        private string UserConfig => Path.Combine(_dir, "user.config");

        // Runs Program.Main with the settings pointed at this test's folder.
        private void RunTool()
        {
            // Settings is looked up by name through reflection rather than referenced as a type,
            // and its Default instance is read from the static property.
            var assembly = typeof(DatabaseMigration).Assembly;
            var settings = (ApplicationSettingsBase)assembly.GetType("MigrateDatabaseTool.Properties.Settings").GetProperty("Default").GetValue(null);
            // The indexer changes the values only in memory for this process, so the tool reads
            // the test's paths when Main runs.
            settings["DatabaseLocation"] = Db;
            settings["PrintSettingsBackupFilePath"] = UserConfig;
            settings["FallbackPDFOutputPath"] = Path.Combine(_dir, "docs");
            settings["ApplicationFlagsBackupFilePath"] = Path.Combine(_dir, "app.flags");
            // Clears registrations left by an earlier run in the same process before Main runs
            // again.
            SimpleIoc.Default.Reset();
            // The argument list is null, so this call works only for a parameterless Main.
            assembly.EntryPoint.Invoke(null, null);
        }

        // Runs the tool as a pad (platform id 53) with the print spooler stand-in's default printer set; returns that printer file.
        private string RunToolOnAPad(string defaultPrinter)
        {
            var printerFile = Path.Combine(_dir, "default-printer");
            Directory.CreateDirectory(_dir);
            File.WriteAllText(printerFile, defaultPrinter);
            // Platform id 53 makes the tool treat the machine as a pad.
            Environment.SetEnvironmentVariable("EVLELIX_PLATFORM_ID", "53");
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", printerFile);
            try { RunTool(); }
            finally
            {
                // Both variables are cleared even when the tool throws, so later tests see no pad
                // and the spooler's usual default file.
                Environment.SetEnvironmentVariable("EVLELIX_PLATFORM_ID", null);
                Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", null);
            }
            return printerFile;
        }

        /// <summary>
        /// The table name is pasted into the SQL, and only the fixed names used below reach it.
        /// COUNT(*) is read as long.
        /// </summary>
        private long Count(ApplicationDbContext context, string table) =>
            context.Database.SqlQuery<long>($"SELECT COUNT(*) FROM {table}").Single();

        [SqliteFact]
        public void FirstRunCreatesTheDatabaseAndSecondRunChangesNothing()
        {
            // The second pass must find the same state as the first. A second run that applied a
            // migration again would raise the history count from 2 to 3.
            for (var run = 0; run < 2; run++)
            {
                RunTool();
                using var context = new ApplicationDbContext(Db);
                Assert.Equal(0, Count(context, "Note"));
                Assert.Equal(2, Count(context, "__MigrationHistory"));
                Assert.Equal("1.14.0.0", context.DatabaseVersion.Single().Version);
                Assert.Equal(FolderLevelOptions.Date, context.UserSettings.Single().PdfOutputPathSubLevelOne);
            }
        }

        [SqliteFact]
        public void ImportsTheUserConfigBackup()
        {
            Directory.CreateDirectory(_dir);
            // A backup with output path /imported and option OptionFINDate must import as the
            // path, with VehicleId for the first sub-level and Date for the second.
            File.WriteAllText(UserConfig, "<configuration><userSettings><s><setting name=\"PDFOutputPath\"><value>/imported</value></setting>" +
                "<setting name=\"DefaultFolderSystemOption\"><value>OptionFINDate</value></setting></s></userSettings></configuration>");
            RunTool();
            using var context = new ApplicationDbContext(Db);
            var settings = context.UserSettings.Single();
            Assert.Equal("/imported", settings.PdfOutputPath);
            Assert.Equal(FolderLevelOptions.VehicleId, settings.PdfOutputPathSubLevelOne);
            Assert.Equal(FolderLevelOptions.Date, settings.PdfOutputPathSubLevelTwo);
        }

        [SqliteFact]
        public void BrokenUserConfigBackupFallsBackToDefaults()
        {
            Directory.CreateDirectory(_dir);
            // The XML is cut off mid-element. The tool must still finish and use
            // FallbackPDFOutputPath, that is _dir/docs, as the output path.
            File.WriteAllText(UserConfig, "<configuration><setting name=");
            RunTool();
            using var context = new ApplicationDbContext(Db);
            Assert.Equal(Path.Combine(_dir, "docs"), context.UserSettings.Single().PdfOutputPath);
        }

        [SqliteFact]
        public void OnAPadSwitchesToThePdfPrinterAndKeepsThePaperPrinter()
        {
            // The old default, Office Laser, becomes the paper printer. The spooler default
            // becomes the PDF printer, and app.flags gets the SaveAndPrint type.
            var printerFile = RunToolOnAPad("Office Laser");
            Assert.Equal("Diagnosis PDF Printer", File.ReadAllText(printerFile).Trim());
            Assert.Contains("type=\"SaveAndPrint\"", File.ReadAllText(Path.Combine(_dir, "app.flags")));
            using var context = new ApplicationDbContext(Db);
            var settings = context.UserSettings.Single();
            Assert.Equal("Office Laser", settings.DefaultPaperPrinter);
            Assert.True(settings.IsAutoPaperPrintReceivedDocument && settings.SetDiagnosisPdfPrinterAsDefaultPrinter);
        }

        [SqliteFact]
        public void PadWithoutDefaultPrinterSwitchesToThePdfPrinter()
        {
            var printerFile = RunToolOnAPad("");
            Assert.Equal("Diagnosis PDF Printer", File.ReadAllText(printerFile).Trim());
        }

        [SqliteFact]
        public void PadWithPdfPrinterAlreadyDefaultChangesNothing()
        {
            // When the PDF printer is already the default there is no paper printer to keep. Auto
            // paper print stays off and no app.flags file is written.
            RunToolOnAPad("Diagnosis PDF Printer");
            using var context = new ApplicationDbContext(Db);
            var settings = context.UserSettings.Single();
            Assert.True(settings.SetDiagnosisPdfPrinterAsDefaultPrinter);
            Assert.False(settings.IsAutoPaperPrintReceivedDocument);
            Assert.False(File.Exists(Path.Combine(_dir, "app.flags")));
        }

        [SqliteFact]
        public void HousekeepingDeletesOldIncidentsAndClearsDealerData()
        {
            // The first run only creates the database, so the row below can be added to a migrated
            // schema.
            RunTool();
            using (var context = new ApplicationDbContext(Db))
            {
                var file = new DiagnosisFile { Filename = "a.pdf", RetailerId = "R1", OutletId = "O1" };
                // One incident is two months old and one is new, with the back reference set on
                // each. After the second run only the newer one may remain, and the dealer ids
                // must be null.
                file.Incidents = new[] { DateTime.UtcNow.AddMonths(-2), DateTime.UtcNow }
                    .Select(at => new Incident { OccurredAt = at, FailureMessage = "x", DiagnosisFile = file }).ToList();
                context.DiagnosisFiles.Add(file);
                context.SaveChanges();
            }
            RunTool();
            using (var context = new ApplicationDbContext(Db))
            {
                var file = context.DiagnosisFiles.Include("Incidents").Single();
                Assert.Null(file.RetailerId);
                Assert.Null(file.OutletId);
                Assert.True(file.Incidents.Single().OccurredAt > DateTime.UtcNow.AddDays(-1));
            }
        }
    }
}
