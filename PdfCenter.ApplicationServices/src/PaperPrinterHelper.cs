/*
 * Static helpers for default-printer handling. One decides whether the system-wide default printer
 * differs from the expected own printer while the settings ask for the default to be set. The
 * other turns a printer name, including a network path, into a short display name. Both only
 * compute and log; neither changes any printer.
 */
using System;
using System.Linq;
using System.Reflection;
using Common.Logging;

namespace PdfCenter.ApplicationServices
{
    public static class PaperPrinterHelper
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Determines if a relevant situation has occured, where actions have to be taken to restore the correct printer situation.
        /// Initial requirements:
        /// * mismatch is present
        /// * configured to set printer automatically
        /// </summary>
        /// <param name="defaultPrinterSystemWide"></param>
        /// <param name="defaultPrinterOwnPrinter"></param>
        /// <param name="currentSettingsSetDiagnosisPdfPrinterAsDefaultPrinter"></param>
        /// <returns></returns>
        public static bool CheckIfPrinterSituationNeedsHandling(string defaultPrinterSystemWide, 
            string defaultPrinterOwnPrinter, 
            bool currentSettingsSetDiagnosisPdfPrinterAsDefaultPrinter)
        {
            // Checks run in order, and the first that fails returns false: the setting is off,
            // either name is null or empty, or the names are equal ignoring case under the current
            // culture. Example: system Office and own PDF Printer with the setting on gives true
            // and logs at info level.
            if (!currentSettingsSetDiagnosisPdfPrinterAsDefaultPrinter)
            {
                return false;
            }

            if (string.IsNullOrEmpty(defaultPrinterSystemWide))
            {
                return false;
            }

            if (string.IsNullOrEmpty(defaultPrinterOwnPrinter))
            {
                return false;
            }

            if (defaultPrinterSystemWide.Equals(defaultPrinterOwnPrinter, StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            Logger.Info("Printer mismatch found. Expected: '" + defaultPrinterOwnPrinter + "', Actual: '" +
                        defaultPrinterSystemWide + "'.");
            return true;
        }

        /// <summary>
        /// Example: \\server\Printer A gives Printer A, while a local name is only trimmed. A null
        /// or empty name logs an error and gives an empty string.
        /// </summary>
        public static string GetPrinterDisplayName(string printer)
        {
            if (string.IsNullOrEmpty(printer))
            {
                Logger.Error("GetPrinterDisplayName(string printer) was called with an empty or null string.");
                return string.Empty;
            }

            var printerDisplayName = printer;

            Logger.Debug("Printername given = " + printerDisplayName);

            if (printer.StartsWith(@"\\"))
            {
                // Takes the last backslash-separated segment, so a name ending in a backslash
                // gives an empty segment.
                printerDisplayName = printer.Split('\\').Last();
            }

            printerDisplayName = printerDisplayName.Trim();

            Logger.Debug("Printername created = " + printerDisplayName);

            return printerDisplayName;
        }
    }
}
