/*
 * Opens over the main window and shuts itself when its FileNameStructureSelectionViewModel raises
 * CloseEvent.
 */
using System.Windows;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Settings;

/// <summary>
/// Interaction logic for FileNameStructureSelectionView.xaml
/// </summary>
public partial class FileNameStructureSelectionView
{
    public FileNameStructureSelectionView()
    {
        InitializeComponent();
        this.PositionAndSizeWindow();
        this.Owner = System.Windows.Application.Current.MainWindow;
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Every new DataContext of the matching type adds a close handler; other types get none.
        if (e.NewValue is FileNameStructureSelectionViewModel vm)
        {
            vm.CloseEvent += (sender, args) => this.Close();
        }
    }
}
