using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal;

/// <summary>
/// Edits order number, vehicle id, dealer code and file-name input (DocumentAttributesViewModel);
/// DialogResult true only when the view model validates.
/// </summary>
public partial class DocumentAttributesView
{
    private readonly DocumentAttributesViewModel _viewModel;

    public DocumentAttributesView(DocumentAttributesViewModel viewModel)
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        DataContext = _viewModel = viewModel;
    }

    private void OnSave(object sender, RoutedEventArgs e)
    {
        if (_viewModel.Validate())
        {
            DialogResult = true;
        }
    }
}
