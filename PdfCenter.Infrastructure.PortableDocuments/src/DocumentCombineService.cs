/*
 * Builds an ordered list of PDF paths, with each document followed by the page files rendered from
 * its note. Join then copies every page of those files, in that order, into a new PDF whose name
 * carries a tick count. A single document whose note has no text is returned unchanged and nothing
 * is written. The note page service renders the notes, and the settings give the target folder for
 * single documents. Join reports any failure as an unsuccessful result.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    /// <summary>
    /// Appends the rendered note pages to a document, or joins a collection of documents with their notes into one PDF.
    /// </summary>
    public class DocumentCombineService : IDocumentCombineService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IGenerateNotePageService _generateNotePageService;
        private readonly IGenerateNotePageServiceSettings _settings;

        public DocumentCombineService(IGenerateNotePageService generateNotePageService, IGenerateNotePageServiceSettings settings)
        {
            _generateNotePageService = generateNotePageService;
            _settings = settings;
        }

        public OperationResultProxy<string> Combine(string documentPath, NoteModel note)
        {
            // A null note or a note with blank content returns the original path itself.
            if (string.IsNullOrWhiteSpace(note?.Content))
            {
                return new OperationResultProxy<string>(documentPath);
            }

            // Example: "C:\docs\report.pdf" with a note gives "report_<ticks>.pdf" in
            // DocumentTargetFolder, holding the report's pages followed by the note's pages.
            return Join(_settings.DocumentTargetFolder, Path.GetFileNameWithoutExtension(documentPath),
                        new List<CollectionWithNotes> { new CollectionWithNotes(documentPath, note) });
        }

        public OperationResultProxy<string> Combine(string outputPath, List<CollectionWithNotes> documents)
        {
            // Every collection result is named "collection_<ticks>.pdf" inside outputPath.
            return Join(outputPath, "collection", documents);
        }

        private OperationResultProxy<string> Join(string folder, string name, List<CollectionWithNotes> documents)
        {
            try
            {
                var paths = new List<string>();
                foreach (var document in documents)
                {
                    paths.Add(document.WorkingPath);
                    // A document without note text still adds its own pages; only the rendering is
                    // skipped.
                    if (string.IsNullOrWhiteSpace(document.Note?.Content))
                    {
                        continue;
                    }

                    var notePages = _generateNotePageService.GenerateNoteDocument(document.Note);
                    // One failed or empty rendering stops the whole join before the target file is
                    // created.
                    if (!notePages.Success || notePages.Result.Count == 0)
                    {
                        // When the service gives no details, a generic message and an empty error
                        // code are used.
                        return new OperationResultProxy<string>(false, notePages.ErrorMessage ?? "The note could not be rendered as PDF.",
                                                                errorCode: notePages.ErrorCode ?? string.Empty);
                    }

                    paths.AddRange(notePages.Result);
                }

                // DateTime.Now.Ticks separates the results of separate calls that use the same
                // name.
                var targetPath = Path.Combine(folder, $"{name}_{DateTime.Now.Ticks}.pdf");
                using (var target = new PdfDocument())
                {
                    foreach (var path in paths)
                    {
                        // PdfSharp only lets pages be added to another document from a source
                        // opened in Import mode; each source is disposed once its pages are
                        // copied.
                        using var source = PdfReader.Open(path, PdfDocumentOpenMode.Import);
                        foreach (var page in source.Pages)
                        {
                            target.AddPage(page);
                        }
                    }

                    target.Save(targetPath);
                }

                // The count is of source files, note page files included, not of pages.
                Logger.Debug($"Combined {paths.Count} PDF(s) into '{targetPath}'.");
                return new OperationResultProxy<string>(targetPath);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not combine the document(s) with their note pages.", ex);
                // Errors from reading or saving, such as a missing source file, come back as an
                // unsuccessful result that carries only the message.
                return new OperationResultProxy<string>(false, ex.Message);
            }
        }
    }
}
