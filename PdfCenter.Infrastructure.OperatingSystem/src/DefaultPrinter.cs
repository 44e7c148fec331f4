using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Common.Logging;

namespace PdfCenter.Infrastructure.OperatingSystem
{
    /// <summary>
    /// Tracks whether the system default printer is the tool's own virtual printer and switches it.
    /// The change is system wide, so it also affects other applications.
    /// </summary>
    public class DefaultPrinter : IDefaultPrinter
    {
        private static readonly ILog PrinterLogger = LogManager.GetLogger("PrinterLogger");
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly StringCollection _otherVirtualPdfPrinterNames;

        public DefaultPrinter(string virtualPrinterNameOfPdfCenter, StringCollection otherVirtualPdfPrinterNames)
        {
            _otherVirtualPdfPrinterNames = otherVirtualPdfPrinterNames;
            OwnPrinter = virtualPrinterNameOfPdfCenter;
        }

        public string OwnPrinter { get; }
        public string SystemWide
        {
            get
            {
                // Null when there is no default print queue. Each read queries the print server
                // again and logs to PrinterLogger.
                string defaultPrinterName = LocalPrintServer.GetDefaultPrintQueue()?.FullName;
                PrinterLogger.Info($"Default print queue: '{defaultPrinterName}'.");
                return defaultPrinterName;
            }
        }

        /// <summary>
        /// Checks if the given printer name could be a printer that prints to paper.
        /// </summary>
        /// <param name="printerName">The printer name to check.</param>
        /// <returns>True, if printer could be printing to paper</returns>
        public bool IsAPossiblePaperPrinterName(string printerName)
        {
            // Prefix match, ignoring case, so any printer whose name starts with the own printer
            // name counts as virtual and is never treated as paper. No name (no default printer,
            // see SystemWide) is no paper printer either.
            if (printerName == null || printerName.ToLowerInvariant().StartsWith(OwnPrinter.ToLowerInvariant()))
                return false;
            // An empty collection leaves only the own printer excluded. A null collection would
            // throw here.
            foreach (string virtualPrinterName in _otherVirtualPdfPrinterNames)
                if (printerName.ToLowerInvariant().StartsWith(virtualPrinterName.ToLowerInvariant()))
                    return false;
            return true;
        }

        /// <summary>
        /// Checks if the virtual printer is already the system default printer
        /// (setting of the operating system).
        /// </summary>
        /// <returns>True, if it is already the default.</returns>
        public bool IsVirtualPrinterAlreadySetAsSystemWideDefault()
        {
            // SystemWide queries the print server on each access, so this check, the log line and
            // the comparison can each see a different value if the default changes in between.
            if (!string.IsNullOrEmpty(SystemWide))
            {
                Logger.Debug($"Default Printer (system wide): {SystemWide}");
                // Exact match ignoring case, unlike the prefix rule in
                // IsAPossiblePaperPrinterName.
                if (SystemWide.Equals(OwnPrinter, StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Info($"Currently {OwnPrinter} is set as system wide default printer.");
                    return true;
                }
                return false;
            }

            Logger.Warn("Default Printer (system wide) could not be queried.");
            return false;
        }

        /// <summary>
        /// Revokes our own pdfcenter printer as the default printer, if it is currently set. This is a system setting
        /// and also affecting other applications.
        /// </summary>
        /// <remarks>Sometimes the default printer setting is cached. In this case, the setting is not
        /// update immediately, e.g. by using API printing. GDI and System.Drawing printing seem to work as expected.
        /// </remarks>
        public async Task RevokeOwnPrinterAsSystemDefault()
        {
            // Only revokes when our printer is the default, so a default chosen by the user is
            // left alone. The empty name is passed to SetDefaultPrinter for the revoke.
            if (IsVirtualPrinterAlreadySetAsSystemWideDefault())
                await SetDefaultPrinter(string.Empty);
        }

        /// <summary>
        /// Sets our own pdfcenter printer as the default printer. This is a system setting and also affecting
        /// other applications.
        /// </summary>
        /// <remarks>Sometimes the default printer setting is cached. In this case, the setting is not
        /// update immediately, e.g. by using API printing. GDI and System.Drawing printing seem to work as expected.
        /// </remarks>
        public async Task SetOwnPrinterAsSystemDefault()
        {
            // Skips the native call and the registry writes when our printer is already the
            // default.
            if (IsVirtualPrinterAlreadySetAsSystemWideDefault())
                return;

            await SetDefaultPrinter(OwnPrinter);
        }
        
        private async Task SetDefaultPrinter(string printerName)
        {
            // Runs the blocking native call and the registry writes on a separate task so the
            // caller can await them.
            await Task.Factory.StartNew(
                () =>
                {
                    // The Bool result is ignored, so the registry writes below run even if setting
                    // the default failed.
                    Winspool.SetDefaultPrinter(printerName);

                    // The following two things are done for disabling the caching of a selected printer used when printing 
                    // using the GDI print mode.
                    RegistryHelper.WriteRegistryValue(@"HKEY_CURRENT_USER\Printers\Defaults", "Disabled", "1", Microsoft.Win32.RegistryValueKind.DWord);
                    // Like the write above, a failure is only logged by RegistryHelper and never
                    // reaches the caller.
                    RegistryHelper.WriteRegistryValue(@"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows",
                        "LegacyDefaultPrinterMode", "1", Microsoft.Win32.RegistryValueKind.DWord);
                });
        }

        private static class Winspool
        {
            [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "PdfCenter.DefaultApplication.Win32.Winspool.#SetDefaultPrinter(System.String)", Justification="SetDefaultPrinter only needs the printer name")]
            [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
            [return: MarshalAs(UnmanagedType.Bool)]
            [Localizable(false)]
            public static extern bool SetDefaultPrinter(string name);
        }
    }
}
