/*
 * Code-behind for a two-option prompt owned by the main window: the caller sets the view model
 * with SetViewModel, calls ShowDialog and then reads Result, which each option button fills in
 * before closing the dialog.
 */
using System.Windows;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Asks a question with two options (CustomOptionPromptViewModel); Result is Cancel unless an option was chosen.
/// </summary>
public partial class CustomOptionPromptView
{
    public CustomOptionPromptView()
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
    }

    /// <summary>
    /// A close without an option button, such as the window's close box, leaves this at Cancel.
    /// </summary>
    public CustomOptionPromptResult Result { get; private set; } = CustomOptionPromptResult.Cancel;

    public void SetViewModel(CustomOptionPromptViewModel viewModel) => DataContext = viewModel;

    private void OnOptionOne(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionOne);

    private void OnOptionTwo(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionTwo);

    private void CloseWith(CustomOptionPromptResult result)
    {
        // Result is set before DialogResult because setting DialogResult closes the dialog, and
        // the caller reads Result once ShowDialog has returned.
        Result = result;
        DialogResult = true;
    }
}
