/*
 * Holds an editable note text for a document, together with the document's original name. The note
 * text starts from the given NoteModel's content.
 */
namespace PdfCenter.UI.ViewModel
{
    using System.Linq.Expressions;
    using PdfCenter.Domain.Model;
    using PdfCenter.UI.Base;

    public class NotesViewModel : Notifier
    {
        #region Fields

        #region Backing Fields

        private string _note;

        #endregion Backing Fields

        #endregion Fields

        #region Construction

        public NotesViewModel(string originalName, NoteModel note)
        {
            OriginalName = originalName;
            // A null note or a null Content both give an empty string, so Note starts non-null.
            _note = note?.Content ?? "";
        }

        #endregion Construction

        #region Properties

        public string Note
        {
            get => _note;
            set
            {
                _note = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged(() => Note);
            }
        }

        public string OriginalName { get; }

        #endregion Properties
    }
} // namespace PdfCenter.UI.ViewModel
