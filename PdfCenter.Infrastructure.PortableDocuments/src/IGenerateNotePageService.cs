/*
 * Renders one note or a list of notes into PDF page files and returns their paths in an operation
 * result.
 */
using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using System.Collections.Generic;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    public interface IGenerateNotePageService
    {
        OperationResultProxy<List<string>> GenerateNoteDocument(NoteModel note);

        OperationResultProxy<List<string>> GenerateNoteDocuments(List<NoteModel> notes);
    }
}
