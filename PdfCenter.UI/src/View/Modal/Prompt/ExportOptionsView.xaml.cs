/*
 * Shows export options over the main window. It closes either from its cancel button, without
 * consulting the view model, or when an ExportOptionsViewModel set as DataContext raises
 * CloseEvent.
 */
using System.Windows;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Interaction logic for ExportOptionsView.xaml
/// </summary>
public partial class ExportOptionsView
{
    public ExportOptionsView()
    {
        InitializeComponent();
        this.Owner = System.Windows.Application.Current.MainWindow;
        this.PositionAndSizeWindow();
        DataContextChanged += OnDataContextChanged;
    }

    /// <summary>
    /// No DialogResult is set here, so a caller using ShowDialog receives false.
    /// </summary>
    private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is ExportOptionsViewModel vm)
        {
            vm.CloseEvent += (sender, args) => this.Close();
        }
    }
}
