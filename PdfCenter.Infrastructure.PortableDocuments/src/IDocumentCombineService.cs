using PdfCenter.Domain;
using PdfCenter.Domain.Model;
using System.Collections.Generic;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    /// <summary>Appends note pages to documents and joins collections into one PDF.</summary>
    public interface IDocumentCombineService
    {
        OperationResultProxy<string> Combine(string documentPath, NoteModel note);

        OperationResultProxy<string> Combine(string outputPath, List<CollectionWithNotes> documents);
    }
}
