/*
 * Tests saving received documents into the output folder through the DocumentsStart saving
 * fixture. Receive puts a document in, Save starts the save and waits until the row reaches the
 * given state, and each test then reads the file from the output folder. The cases cover folder
 * levels and name structures, a blank order number, note pages added on save, overwriting, a
 * failed copy, and a file name asked for through a callback.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;
using PdfCenter.Tests.Documents;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PdfCenter.Tests.Saving
{
    [Collection(nameof(DocumentsStart))]
    public class SaveToDiskTests
    {
        [SqliteFact]
        public async Task AutomaticDocument_IsSavedUnderLevelsAndName()
        {
            // The expected path is built from the fixture's received data: the level-one folder,
            // then the level-two folder, then the name. The order number 4711 goes before or after
            // the base name, as in 4711_report.pdf or report_4711.pdf.
            await SavedAs(FolderLevelOptions.Date, FolderLevelOptions.VehicleId, FileNameStructure.OrderNumberAsPrefix, "2026-03-04/WDB2030461A123456/4711_report.pdf");
            await SavedAs(FolderLevelOptions.OrderNumber, FolderLevelOptions.Nothing, FileNameStructure.OrderNumberAsPostfix, "4711/report_4711.pdf");
        }

        private static async Task SavedAs(FolderLevelOptions one, FolderLevelOptions two, FileNameStructure name, string expected)
        {
            // Each call builds its own fixture, so the two cases do not share output.
            using var start = DocumentsStart.Saving(s => { s.PdfOutputPathSubLevelOne = one; s.PdfOutputPathSubLevelTwo = two; s.PdfOutputFileNameStructure = name; });
            await start.Receive("%PDF-1.4\n%automatic\n");

            var row = await start.Save(file => file.SavedState == SaveState.Saved);

            // A saved row must carry a save date.
            Assert.NotEqual(default, row.SavedDate);
            Assert.Equal("%PDF-1.4\n%automatic\n", File.ReadAllText(Path.Combine(start.Output, expected)));
        }

        [SqliteFact]
        public async Task BlankOrderNumberAsPartLevel_AddsNoFolder()
        {
            using var start = DocumentsStart.Saving(s => s.PdfOutputPathSubLevelOne = FolderLevelOptions.OrderNumberAsPart);
            // An existing folder in the output must not be chosen for a blank order number, and
            // the file is expected in the output root.
            Directory.CreateDirectory(Path.Combine(start.Output, "0815 other order"));
            await start.Receive("%PDF-1.4\n%blank\n", orderNumber: "");

            await start.Save(file => file.SavedState == SaveState.Saved);

            Assert.Equal("%PDF-1.4\n%blank\n", File.ReadAllText(Path.Combine(start.Output, "report.pdf")));
        }

        [SqliteFact]
        public async Task DocumentWithNote_IsSavedWithNotePages()
        {
            using var start = DocumentsStart.Saving();
            var id = await start.Receive();
            // The working file is replaced by a real one-page PDF so that note pages can be
            // appended to it.
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.Save((await start.Files.GetFileById(id)).WorkingPath);
            }
            await start.App.InsertOrUpdateNote(id, new NoteModel("Brake pads worn, replace.", DateTime.Now, 0));

            await start.Save(file => file.SavedState == SaveState.Saved);

            // More than one page shows that the note was added on save.
            Assert.True(PdfReader.Open(Path.Combine(start.Output, "report.pdf"), PdfDocumentOpenMode.Import).PageCount > 1);
        }

        [SqliteFact]
        public async Task ExistingTarget_IsOverwritten()
        {
            using var start = DocumentsStart.Saving();
            Directory.CreateDirectory(start.Output);
            // An older file with the target name must be replaced, not kept alongside.
            File.WriteAllText(Path.Combine(start.Output, "report.pdf"), "older document");
            await start.Receive("%PDF-1.4\n%newer\n");

            await start.Save(file => file.SavedState == SaveState.Saved);

            Assert.Equal("%PDF-1.4\n%newer\n", File.ReadAllText(Path.Combine(start.Output, "report.pdf")));
        }

        [SqliteFact]
        public async Task CopyFailingWithIOException_EndsFailedWithIncident()
        {
            using var start = DocumentsStart.Saving();
            // Deleting the working copy makes the copy step fail, which must end in the Failed
            // state with one Saving incident.
            File.Delete((await start.Files.GetFileById(await start.Receive())).WorkingPath);

            var row = await start.Save(file => file.SavedState == SaveState.Failed);

            Assert.Equal(FailedOperationType.Saving, Assert.Single(row.Incidents).FailedOperationType);
        }

        [SqliteFact]
        public async Task Freestyle_AsksThroughCallback_AndUsesTheName()
        {
            using var start = DocumentsStart.Saving(s => s.PdfOutputFileNameStructure = FileNameStructure.Freestyle);
            await start.Receive("%PDF-1.4\n%freestyle\n");
            var asked = 0;

            // The callback receives the model being saved and returns it with the chosen file
            // name. The test checks that it is asked once and that the chosen name is used.
            await start.Save(file => file.SavedState == SaveState.Saved, model =>
            {
                asked++;
                model.UpdateLastUsedFilename("Brake check.pdf");
                return model;
            });

            Assert.Equal(1, asked);
            Assert.Equal("%PDF-1.4\n%freestyle\n", File.ReadAllText(Path.Combine(start.Output, "Brake check.pdf")));
        }
    }
}
