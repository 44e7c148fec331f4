/*
 * Tests DocumentCombineService, which appends rendered note pages to PDFs. Pages are built with
 * chosen widths so each page of the result can be told apart: input pages are 200 to 301 points
 * wide, and note pages are recognised by being wider than 500. Each test gets its own temporary
 * folder, which also holds a link named like the tool the service starts, and Dispose deletes the
 * folder. PageWidths reads back the rounded width of every page, in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PdfCenter.Tests.PortableDocuments
{
    public class DocumentCombineServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test has its own folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "combine_" + Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(_dir, true);

        // The code starts <ToolsPath>/wkhtmltopdf.exe: here a link to this machine's tool (or to a failing one).
        private DocumentCombineService CreateService(string tool = "/usr/bin/wkhtmltopdf")
        {
            Directory.CreateDirectory(_dir);
            // ln -s points the expected tool name at the given program, and waiting for it ensures
            // the link exists before the service is built.
            Process.Start("ln", $"-s {tool} \"{Path.Combine(_dir, "wkhtmltopdf.exe")}\"")!.WaitForExit();
            // Lets the Qt-based renderer run without a display.
            Environment.SetEnvironmentVariable("QT_QPA_PLATFORM", "offscreen");
            var settings = new GenerateNotePageServiceSettings(_dir, _dir);
            return new DocumentCombineService(new GenerateNotePageService(settings), settings);
        }

        private string CreatePdf(string name, params int[] widths)
        {
            var path = Path.Combine(_dir, name);
            using var document = new PdfDocument();
            foreach (var width in widths)
            {
                // The widths in points mark which input each page came from.
                document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(width);
            }

            document.Save(path);
            return path;
        }

        private static List<int> PageWidths(string path) =>
            PdfReader.Open(path, PdfDocumentOpenMode.Import).Pages.Cast<PdfPage>().Select(p => (int)Math.Round(p.Width.Point)).ToList();

        private static NoteModel Note(string text) => new NoteModel(text, DateTime.Now, 7);

        [Fact]
        public void Combine_DocumentWithNote_AppendsNotePages()
        {
            var service = CreateService();
            var result = service.Combine(CreatePdf("doc.pdf", 200, 201), Note("Brake pads worn, replace."));

            Assert.True(result.Success, result.ErrorMessage);
            var widths = PageWidths(result.Result);
            Assert.Equal(new[] { 200, 201 }, widths.Take(2));
            // The original pages stay first and in order, and every page after them is a note
            // page.
            Assert.True(widths.Count > 2 && widths.Skip(2).All(w => w > 500));
        }

        [Fact]
        public void Combine_Collection_JoinsDocumentsAndNotesInOrder()
        {
            var service = CreateService();
            var documents = new List<CollectionWithNotes>
            {
                new CollectionWithNotes(CreatePdf("a.pdf", 200), Note("first")),
                new CollectionWithNotes(CreatePdf("b.pdf", 300, 301), Note("second"))
            };

            var result = service.Combine(_dir, documents);

            Assert.True(result.Success, result.ErrorMessage);
            var widths = PageWidths(result.Result);
            Assert.Equal(5, widths.Count);
            // The order is document a, its note, the two pages of document b, then its note.
            // Indices 0, 2 and 3 are input pages and 1 and 4 are note pages, so each note here
            // fits on one page.
            Assert.Equal(new[] { 200, 300, 301 }, new[] { widths[0], widths[2], widths[3] });
            Assert.True(widths[1] > 500 && widths[4] > 500);
        }

        [Fact]
        public void Combine_EmptyNote_ReturnsDocumentUnchanged()
        {
            var service = CreateService();
            var path = CreatePdf("doc.pdf", 200);

            // A note of only whitespace adds nothing, and the input path itself comes back.
            var result = service.Combine(path, Note(" "));

            Assert.True(result.Success);
            Assert.Equal(path, result.Result);
        }

        [Fact]
        public void Combine_RendererFails_ReturnsError()
        {
            // /bin/false exits with a failure, so rendering the note fails and the service must
            // report it.
            var service = CreateService("/bin/false");

            var result = service.Combine(CreatePdf("doc.pdf", 200), Note("note"));

            Assert.False(result.Success);
            Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
        }
    }
}
