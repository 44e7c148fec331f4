using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Ioc;
using MigrateDatabaseTool.DB;
using PdfCenter.ApplicationServices;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.OperatingSystem;
using Xunit;

namespace PdfCenter.Tests.Platform
{
    [Collection("DiagnosisPlatformEnvironment")]
    public class PrinterSwitchTests : IDisposable
    {
        private const string PdfPrinter = "Diagnosis PDF Printer";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "PrinterSwitchTests", Guid.NewGuid().ToString());
        private string PrinterFile => Path.Combine(_dir, "default-printer");
        private string Flags => Path.Combine(_dir, "app.flags");

        public PrinterSwitchTests()
        {
            Directory.CreateDirectory(_dir);
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", PrinterFile);
            Environment.SetEnvironmentVariable("EVLELIX_PLATFORM_ID", "53");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", null);
            Environment.SetEnvironmentVariable("EVLELIX_PLATFORM_ID", null);
        }

        private void RunMigrateDatabaseTool()
        {
            var assembly = typeof(DatabaseMigration).Assembly;
            var settings = (ApplicationSettingsBase)assembly.GetType("MigrateDatabaseTool.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["DatabaseLocation"] = Path.Combine(_dir, "DiagnosisFiles.sqlite");
            settings["PrintSettingsBackupFilePath"] = Path.Combine(_dir, "user.config");
            settings["FallbackPDFOutputPath"] = _dir;
            settings["ApplicationFlagsBackupFilePath"] = Flags;
            SimpleIoc.Default.Reset();
            assembly.EntryPoint.Invoke(null, null);
        }

        [SqliteFact]
        public void PadSwitchesFromPaperPrinterToPdfPrinter()
        {
            File.WriteAllText(PrinterFile, "Office Laser");
            RunMigrateDatabaseTool();

            using var context = new ApplicationDbContext(Path.Combine(_dir, "DiagnosisFiles.sqlite"));
            var settings = context.UserSettings.Single();
            Assert.Equal("Office Laser", settings.DefaultPaperPrinter);
            Assert.True(settings.IsAutoPaperPrintReceivedDocument);
            Assert.Equal(PdfPrinter, File.ReadAllText(PrinterFile));
            Assert.Equal("SaveAndPrint", XElement.Load(Flags).Element("MigrationInfo").Attribute("type").Value);
        }

        [SqliteFact]
        public void PadWithPdfPrinterAlreadyDefaultChangesNothing()
        {
            File.WriteAllText(PrinterFile, PdfPrinter);
            RunMigrateDatabaseTool();

            using var context = new ApplicationDbContext(Path.Combine(_dir, "DiagnosisFiles.sqlite"));
            var settings = context.UserSettings.Single();
            Assert.True(settings.SetDiagnosisPdfPrinterAsDefaultPrinter);
            Assert.False(settings.IsAutoPaperPrintReceivedDocument);
            Assert.False(File.Exists(Flags));
        }

        [Fact]
        public async Task PrinterCheckFindsDefaultChangedBehindItsBack()
        {
            var printer = new DefaultPrinter(PdfPrinter, new StringCollection());
            await printer.SetOwnPrinterAsSystemDefault();
            Assert.False(PaperPrinterHelper.CheckIfPrinterSituationNeedsHandling(printer.SystemWide, printer.OwnPrinter, true));

            File.WriteAllText(PrinterFile, "Office Laser");
            Assert.True(PaperPrinterHelper.CheckIfPrinterSituationNeedsHandling(printer.SystemWide, printer.OwnPrinter, true));
        }
    }
}
