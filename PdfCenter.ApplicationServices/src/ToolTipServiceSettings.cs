/*
 * Immutable pair of paths set once by the constructor: the tooltip program that ToolTipService
 * starts and the folder where it writes XML message files.
 */
namespace PdfCenter.ApplicationServices
{
    public class ToolTipServiceSettings : PdfCenter.Domain.IToolTipServiceSettings
    {
        /// <summary>
        /// Note the argument order: the program path comes first and the message folder second.
        /// </summary>
        public ToolTipServiceSettings(string toolTipToolPath, string toolTipToolDocumentPath)
        {
            ToolTipToolDocumentPath = toolTipToolDocumentPath;
            ToolTipToolPath = toolTipToolPath;
        }
        public string ToolTipToolDocumentPath { get; }
        public string ToolTipToolPath { get; }
    }
}
