using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Asks for the dealer/workshop id an upload needs (UserDataCompletionViewModel).
/// </summary>
public partial class UserDataCompletionView
{
    public UserDataCompletionView()
    {
        InitializeComponent();
    }

    public void SetViewModel(UserDataCompletionViewModel viewModel) => DataContext = viewModel;

    private void OnOk(object sender, RoutedEventArgs e) => DialogResult = true;
}
