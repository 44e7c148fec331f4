using PdfCenter.Domain.Model;

namespace PdfCenter.Infrastructure.PortableDocuments
{
    /// <summary>One document of a collection together with its note.</summary>
    public class CollectionWithNotes
    {
        public CollectionWithNotes(string workingPath, NoteModel note)
        {
            WorkingPath = workingPath;
            Note = note;
        }

        public string WorkingPath { get; }

        public NoteModel Note { get; }
    }
}
