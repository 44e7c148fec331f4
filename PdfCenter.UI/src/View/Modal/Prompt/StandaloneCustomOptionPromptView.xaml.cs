/*
 * Code-behind for a two-option prompt that, unlike CustomOptionPromptView, sets no Owner; the
 * caller binds the view model with SetViewModel, shows the dialog and reads Result afterwards.
 */
using System.Windows;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Asks a question with two options (StandaloneCustomOptionPromptViewModel); Result is Cancel unless an option was chosen.
/// </summary>
public partial class StandaloneCustomOptionPromptView
{
    public StandaloneCustomOptionPromptView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Stays Cancel unless OnOptionOne or OnOptionTwo ran, so closing the window any other way
    /// reads as a cancel.
    /// </summary>
    public CustomOptionPromptResult Result { get; private set; } = CustomOptionPromptResult.Cancel;

    public void SetViewModel(StandaloneCustomOptionPromptViewModel viewModel) => DataContext = viewModel;

    private void OnOptionOne(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionOne);

    private void OnOptionTwo(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionTwo);

    private void CloseWith(CustomOptionPromptResult result)
    {
        // Result is written first because setting DialogResult closes the dialog and ends
        // ShowDialog.
        Result = result;
        DialogResult = true;
    }
}
