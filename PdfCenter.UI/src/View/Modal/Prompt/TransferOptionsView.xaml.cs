using System.Windows;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.Prompt;

/// <summary>
/// Transfer options over the main window; closes when its TransferOptionsViewModel raises CloseEvent.
/// </summary>
public partial class TransferOptionsView
{
    public TransferOptionsView()
    {
        InitializeComponent();
        Owner = Application.Current.MainWindow;
        this.PositionAndSizeWindow();
        DataContextChanged += (_, e) =>
        {
            if (e.NewValue is TransferOptionsViewModel vm)
            {
                vm.CloseEvent += (_, _) => Close();
            }
        };
    }
}
