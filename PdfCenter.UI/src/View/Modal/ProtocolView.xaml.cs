/*
 * Shows the protocol in a window owned by the main window; the cancel button closes it.
 */
using System.Windows;
using PdfCenter.UI.Helper;

namespace PdfCenter.UI.View.Modal;

/// <summary>
/// Interaction logic for ProtocolView.xaml
/// </summary>
public partial class ProtocolView
{
    public ProtocolView()
    {
        InitializeComponent();
        this.Owner = System.Windows.Application.Current.MainWindow;
        this.PositionAndSizeWindow();
    }

    private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
