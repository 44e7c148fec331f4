using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal;

/// <summary>
/// Edits the note of a document (NotesViewModel); DialogResult true means save.
/// </summary>
public partial class NotesView
{
    public NotesView(NotesViewModel viewModel)
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        DataContext = viewModel;
    }

    private void OnSave(object sender, RoutedEventArgs e) => DialogResult = true;
}
