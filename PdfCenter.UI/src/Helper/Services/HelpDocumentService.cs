/*
 * Builds the help PDF path from the running program's folder and the category name. If the file
 * does not exist, it logs and returns; otherwise the shell opens it.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.UI.Enums;

namespace PdfCenter.UI.Helper.Services
{
    /// <summary>
    /// Opens the help document of a category (Help\&lt;category&gt;.pdf beside the program) in the default viewer.
    /// </summary>
    public class HelpDocumentService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public void ShowHelpDocumentInDefaultViewer(HelpDocumentCategory category)
        {
            // The enum member name is the file name, so QuickGuide opens Help\QuickGuide.pdf.
            var path = Path.Combine(Path.GetDirectoryName(AssemblyService.GetAssemblyPath()) ?? string.Empty, "Help", category + ".pdf");
            if (!File.Exists(path))
            {
                Logger.Error("Help document not found: " + path);
                return;
            }

            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
