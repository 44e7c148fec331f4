/*
 * Writes each note that has non-blank content as a UTF-8 HTML page in the configured target
 * folder. It then runs the converter executable from the tools folder once per page, producing a
 * PDF with a centered page-number footer. The work runs in two passes that share the list of
 * written HTML paths, so every page is written before any conversion starts. An exception thrown
 * in either pass is logged and returned as a failed result carrying its message and the fixed
 * error code. A converter that exits non-zero only leaves that PDF out of the returned list.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.OperatingSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    /// <summary>
    /// Provides the functionality to create pdf reference sheets from notes/comments.
    /// </summary>
    public class GenerateNotePageService : IGenerateNotePageService
    {
        /// <summary>
        /// The logger is keyed by the declaring type, so log output is grouped under this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private const string ErrorCode = "PC5101E";
        /// <summary>
        /// The converter replaces [page] and [topage] with the current page number and the page
        /// count, for example "2/5".
        /// </summary>
        private const string FooterArgument = "--footer-center \"[page]/[topage]\"";
        /// <summary>
        /// The placeholders take the note Id and the current tick count, so note 7 becomes
        /// something like note_7_638…html. The ticks keep repeated runs for the same note from
        /// reusing a file name.
        /// </summary>
        private const string HtmlNoteFileName = "note_{0}_{1}.html";
        private const string PdfNoteFileNameExtension = ".pdf";
        private const string ProcessToExecute = "wkhtmltopdf.exe";
        private readonly IGenerateNotePageServiceSettings _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateNotePageService"/> class.
        /// </summary>
        /// <param name="pageServiceSettings">The page service settings that a used by the service.</param>
        public GenerateNotePageService(IGenerateNotePageServiceSettings pageServiceSettings)
        {
            _settings = pageServiceSettings;
        }

        /// <summary>
        /// Generates the note document.
        /// </summary>
        /// <param name="note">The note.</param>
        /// <returns>The path to the desired note document (pdf).</returns>
        public OperationResultProxy<List<string>> GenerateNoteDocument(NoteModel note)
        {
            // Wrapping the single note lets both entry points share one code path and one result
            // shape.
            return GenerateNoteDocuments(new List<NoteModel> { note });
        }

        /// <summary>
        /// Generates the note document.
        /// </summary>
        /// <param name="notes">The notes.</param>
        /// <returns>The paths to the desired note documents (pdf).</returns>
        public OperationResultProxy<List<string>> GenerateNoteDocuments(List<NoteModel> notes)
        {
            List<string> htmlNoteFiles = new List<string>();
            List<string> result = new List<string>();

            try
            {
                foreach (var note in notes)
                {
                    // Null, empty or whitespace-only content is skipped, so all-blank input yields
                    // a successful result with an empty list.
                    if (!string.IsNullOrWhiteSpace(note.Content))
                    {
                        string path = Path.Combine(_settings.DocumentTargetFolder,
                                                   string.Format(HtmlNoteFileName, note.Id, DateTime.Now.Ticks));
                        Logger.Trace($"Try to create html file and save it at '{path}'...");
                        var display = GetDisplayValue(note.UpdatedAt);
                        var resultingHtml = HtmlNoteTemplate.CreateHtmlNote(note.Content, display);

                        File.WriteAllText(path, resultingHtml, Encoding.UTF8);

                        htmlNoteFiles.Add(path);
                        Logger.Trace("... done");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("... operation failed.");
                Logger.Error("Could generate an .html file for given note(s). Will return details to caller.", ex);

                // A null list or a null note also ends up here, because the dereference throws
                // inside the try. Pages written before the exception stay on disk.
                return new OperationResultProxy<List<string>>(success: false,
                                                              errorMessage: ex.Message,
                                                              successMessage: string.Empty,
                                                              errorCode: ErrorCode);
            }

            try
            {
                foreach (var htmlNote in htmlNoteFiles)
                {
                    // The PDF name is the full HTML file name with .pdf appended, for example
                    // note_7_123.html.pdf, so each PDF sits beside its source page.
                    string pdfPath = Path.Combine(_settings.DocumentTargetFolder,
                                                  htmlNote + PdfNoteFileNameExtension);
                    Logger.Trace($"Try to delete and re-create pdf file and save it at '{pdfPath}'...");
                    // File.Delete does nothing when the file is missing. Here it removes any
                    // earlier output at this path before conversion.
                    File.Delete(pdfPath);

                    // The paths are quoted so that spaces in folder names survive as single
                    // arguments. The tools folder also serves as the process's working directory.
                    string arguments = $"{FooterArgument} \"{htmlNote}\" \"{pdfPath}\"";
                    string toolsDirectory = _settings.ToolsPath;
                    var processInfos = new ProcessInformation(Path.Combine(toolsDirectory, ProcessToExecute),
                                                              arguments,
                                                              toolsDirectory);
                    var processService = new ProcessService();
                    // Only exit code 0 counts as success; any other code adds nothing to the
                    // result and raises no error.
                    if (processService.Run(processInfos) == 0)
                    {
                        result.Add(pdfPath);
                        Logger.Trace("... done");
                    }
                }

                return new OperationResultProxy<List<string>>(result);
            }
            catch (Exception ex)
            {
                Logger.Trace("... operation failed.");
                Logger.Error("Could generate the .pdf file for a given html file. Will return details to caller.", ex);

                return new OperationResultProxy<List<string>>(success: false,
                                                              errorMessage: ex.Message,
                                                              successMessage: string.Empty,
                                                              errorCode: ErrorCode);
            }
        }

        private static string GetDisplayValue(DateTime dateAndTime)
        {
            // "G" uses the current culture's short date pattern followed by its long time pattern.
            return dateAndTime.ToString("G");
        }
    }
}
