using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal;

/// <summary>
/// Lists the incidents of a document (IncidentsViewModel).
/// </summary>
public partial class IncidentsView
{
    public IncidentsView()
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
    }

    public void SetViewModel(IncidentsViewModel viewModel) => DataContext = viewModel;
}
