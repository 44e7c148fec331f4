using System.Collections.ObjectModel;

namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// The document list and collections of the main window, shared by the tabs and dialogs.
    /// </summary>
    public interface IMainViewModelProxy
    {
        ObservableCollection<CollectionViewModel> Collections { get; }

        DocumentListsViewModel DocumentListsViewModel { get; }

        CollectionViewModel SelectedCollection { get; set; }

        BaseFileViewModel SelectedDocument { get; set; }

        void RaisePropertyChangedOnCollection();

        void RaisePropertyChangedOnUpdatedDocuments();
    }
}
