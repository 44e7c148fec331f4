using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Main;

/// <summary>
/// Name, vehicle id and order number of a collection (CollectionAttributesViewModel); DialogResult
/// true only when the view model validates, otherwise its messages are shown.
/// </summary>
public partial class CollectionAttributesView
{
    private readonly CollectionAttributesViewModel _viewModel;

    public CollectionAttributesView(CollectionAttributesViewModel viewModel)
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        DataContext = _viewModel = viewModel;
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        var validation = _viewModel.Validate();
        if (validation.Success)
        {
            DialogResult = true;
        }
        else
        {
            ValidationText.Text = validation.Result;
        }
    }
}
