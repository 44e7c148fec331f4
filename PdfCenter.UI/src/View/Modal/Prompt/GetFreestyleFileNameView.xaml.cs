/*
 * Prompts for a free-form file name. Buttons append the order number, original name or vehicle id
 * shown in text blocks to the input box. Saving returns DialogResult true only for a non-empty box
 * and otherwise shows an error and refocuses. The view model arrives through SetViewModel, a
 * counter tracks the note field against a 2,000 character limit, and the window can be dragged
 * with the left mouse button.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Logging;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Interaction logic for GetFreestyleFileNameView.xaml
/// </summary>
public partial class GetFreestyleFileNameView
{
    /// <summary>
    /// Logger named after this class, taken from the declaring type of the static initializer.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private readonly string _maxLetterFormatted;
    private readonly NumberFormatInfo _nfi;
    /// <summary>
    /// Also applied as the note field's MaxLength, so the counter's denominator matches the
    /// enforced limit.
    /// </summary>
    private static readonly short MaxLetters = 2000;

    public GetFreestyleFileNameView()
    {
        InitializeComponent();
        this.Owner = System.Windows.Application.Current.MainWindow;
        this.PositionStandaloneWindow();
        this.NoteInputField.MaxLength = MaxLetters;

        // CurrentInfo is read-only, so it is cloned before NumberDecimalDigits is changed;
        // changing the original would throw.
        _nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
        _nfi.NumberDecimalDigits = 0;
        // "N" with zero decimals keeps only group separators: 2000 becomes "2,000" under en-US or
        // "2.000" under de-DE.
        _maxLetterFormatted = MaxLetters.ToString("N", _nfi);
    }

    public void SetViewModel(GetFreestyleFileNameViewModel vm)
    {
        this.DataContext = vm;
    }

    /// <summary>
    /// Appends rather than inserting at the caret, so a token always lands at the end; refocusing
    /// lets the GotFocus handler move the caret after it.
    /// </summary>
    private void AddOrderNumber(object sender, RoutedEventArgs e)
    {
        this.UserInputTextBox.Text += this.OrderNumberTextBlock.Text;
        this.UserInputTextBox.Focus();
    }

    private void AddOriginalName(object sender, RoutedEventArgs e)
    {
        this.UserInputTextBox.Text += this.OriginalNameTextBlock.Text;
        this.UserInputTextBox.Focus();
    }

    private void AddVehicleId(object sender, RoutedEventArgs e)
    {
        this.UserInputTextBox.Text += this.VehicleIdTextBlock.Text;
        this.UserInputTextBox.Focus();
    }

    private void BtnSaveDocument_OnClick(object sender, RoutedEventArgs e)
    {
        OnSaveDocument();
    }

    /// <summary>
    /// Text made only of spaces passes the IsNullOrEmpty check and closes the dialog.
    /// </summary>
    private void OnSaveDocument()
    {
        if (string.IsNullOrEmpty(this.UserInputTextBox.Text))
        {
            var helper = new ShowResultHelper();
            Logger.Info($"ShowErrorMessageBox with message (MessageBox_EmptyString) {Properties.Resources.MessageBox_EmptyString}");
            helper.ShowErrorMessageBox(Properties.Resources.MessageBox_EmptyString, null, true, 4d);
            this.UserInputTextBox.Focus();
        }
        else
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog,
            // otherwise WPF throws InvalidOperationException; setting it also closes a dialog.
            DialogResult = true;
            Close();
        }
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Counts the note field, not the file-name box: with 15 characters typed the label reads
        // "15/2,000" under en-US.
        LettersLeftText.Text = $"{this.NoteInputField.Text.Length.ToString("N", _nfi)}/{_maxLetterFormatted}";
    }

    private void UserInputTextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // Queued at Render priority so it runs after the event that caused the focus has been
        // processed, making the caret move to the end the last step.
        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
        {
            Keyboard.Focus(this.UserInputTextBox);
            this.UserInputTextBox.CaretIndex = this.UserInputTextBox.Text.Length;
        }));
    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
        {
            // DragMove throws unless the left button is pressed, hence the button check.
            DragMove();
        }
    }
}
