/*
 * Code-behind for a two-option prompt that shows a file name; either option button stores its
 * choice in Result and closes with DialogResult true, and any other close leaves Result at Cancel.
 */
using System.Windows;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Tells about an empty (0 byte) print job: OptionOne reads it again, OptionTwo opens troubleshooting.
/// </summary>
public partial class DataLossPromptView
{
    public DataLossPromptView(string fileName)
    {
        InitializeComponent();
        // FileNameText is a named element from the XAML and is only created by
        // InitializeComponent, so this assignment has to come after it.
        FileNameText.Text = fileName;
    }

    public CustomOptionPromptResult Result { get; private set; } = CustomOptionPromptResult.Cancel;

    private void OnOptionOne(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionOne);

    private void OnOptionTwo(object sender, RoutedEventArgs e) => CloseWith(CustomOptionPromptResult.OptionTwo);

    private void CloseWith(CustomOptionPromptResult result)
    {
        Result = result;
        DialogResult = true;
    }
}
