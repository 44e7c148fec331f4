/*
 * Checks how DefaultPrinter switches the system default to its own virtual printer and back. The
 * tests steer this through two environment variables: one names a file that holds the current
 * default printer, and the other lists two printers separated by a semicolon. The constructor sets
 * both for each test, and Dispose clears them and deletes the file. Because environment variables
 * belong to the whole process, the class joins the collection that turns off parallel runs.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using PdfCenter.ApplicationServices;
using PdfCenter.Infrastructure.OperatingSystem;
using Xunit;

namespace PdfCenter.Tests.Platform
{
    [Collection("DiagnosisPlatformEnvironment")]
    public class DefaultPrinterTests : IDisposable
    {
        /// <summary>
        /// The name is unique per test instance, since xUnit builds a new instance for each test.
        /// </summary>
        private readonly string _printerFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".printer");

        public DefaultPrinterTests()
        {
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", _printerFile);
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_PRINTERS", "Diagnosis PDF Printer;Office Laser");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", null);
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_PRINTERS", null);
            File.Delete(_printerFile);
        }

        [Fact]
        public async Task SetsAndRevokesOwnPrinterAsSystemDefault()
        {
            File.WriteAllText(_printerFile, "Office Laser");
            var printer = new DefaultPrinter("Diagnosis PDF Printer", new StringCollection());

            // Revoking while another printer is the default leaves it in place, and after setting
            // then revoking, the default is back on Office Laser.
            await printer.RevokeOwnPrinterAsSystemDefault();
            Assert.Equal("Office Laser", printer.SystemWide);
            await printer.SetOwnPrinterAsSystemDefault();
            Assert.True(printer.IsVirtualPrinterAlreadySetAsSystemWideDefault());
            await printer.RevokeOwnPrinterAsSystemDefault();
            Assert.Equal("Office Laser", printer.SystemWide);
        }

        [Fact]
        public void MissingRegistryValueReadsAsNull()
        {
            // The value name is random, so it is not expected to exist in the key.
            Assert.Null(RegistryHelper.ReadRegistryValue(@"HKEY_CURRENT_USER\Printers\Defaults", "Missing" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public async Task PrinterCheckFindsDefaultChangedBehindItsBack()
        {
            var printer = new DefaultPrinter("Diagnosis PDF Printer", new StringCollection());
            await printer.SetOwnPrinterAsSystemDefault();
            Assert.False(PaperPrinterHelper.CheckIfPrinterSituationNeedsHandling(printer.SystemWide, printer.OwnPrinter, true));

            // Writing the file changes the default without DefaultPrinter knowing, and the check
            // must then report that the situation needs handling.
            File.WriteAllText(_printerFile, "Office Laser");
            Assert.True(PaperPrinterHelper.CheckIfPrinterSituationNeedsHandling(printer.SystemWide, printer.OwnPrinter, true));
        }
    }
}
