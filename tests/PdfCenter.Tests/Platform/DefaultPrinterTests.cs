using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using PdfCenter.Infrastructure.OperatingSystem;
using Xunit;

namespace PdfCenter.Tests.Platform
{
    [Collection("DiagnosisPlatformEnvironment")]
    public class DefaultPrinterTests : IDisposable
    {
        private readonly string _printerFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".printer");

        public DefaultPrinterTests() => Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", _printerFile);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PRINT_SPOOLER_DEFAULT_PRINTER_FILE", null);
            File.Delete(_printerFile);
        }

        [Fact]
        public async Task SetsAndRevokesOwnPrinterAsSystemDefault()
        {
            File.WriteAllText(_printerFile, "Office Laser");
            var printer = new DefaultPrinter("Diagnosis PDF Printer", new StringCollection());

            await printer.RevokeOwnPrinterAsSystemDefault();
            Assert.Equal("Office Laser", printer.SystemWide);
            await printer.SetOwnPrinterAsSystemDefault();
            Assert.True(printer.IsVirtualPrinterAlreadySetAsSystemWideDefault());
            await printer.RevokeOwnPrinterAsSystemDefault();
            Assert.Null(printer.SystemWide);
        }
    }
}
