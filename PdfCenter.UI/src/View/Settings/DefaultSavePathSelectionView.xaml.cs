/*
 * Owned by the application's main window, this window closes itself whenever the view model set as
 * its DataContext raises CloseEvent.
 */
using System.Windows;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Settings;

/// <summary>
/// Interaction logic for DefaultSavePathSelectionView.xaml
/// </summary>
public partial class DefaultSavePathSelectionView
{
    public DefaultSavePathSelectionView()
    {
        InitializeComponent();
        this.PositionAndSizeWindow();
        this.Owner = System.Windows.Application.Current.MainWindow;
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Only a DefaultSavePathSelectionViewModel gets the close hook; any other DataContext
        // value is ignored.
        if (e.NewValue is DefaultSavePathSelectionViewModel vm)
        {
            vm.CloseEvent += (sender, args) => this.Close();
        }
    }
}
