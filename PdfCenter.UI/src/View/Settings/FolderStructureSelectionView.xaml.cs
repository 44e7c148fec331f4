/*
 * Opens over the main window and shuts itself once its FolderStructureSelectionViewModel raises
 * CloseEvent.
 */
using System.Windows;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Settings;

/// <summary>
/// Interaction logic for FolderStructureSelectionView.xaml
/// </summary>
public partial class FolderStructureSelectionView
{
    public FolderStructureSelectionView()
    {
        InitializeComponent();
        this.PositionAndSizeWindow();
        this.Owner = System.Windows.Application.Current.MainWindow;
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The subscription only happens when the new DataContext has the matching view model type.
        if (e.NewValue is FolderStructureSelectionViewModel vm)
        {
            vm.CloseEvent += (sender, args) => this.Close();
        }
    }
}
