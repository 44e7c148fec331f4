/*
 * Code-behind for a message box window whose content binds to a view model handed in through
 * SetViewModel, and which closes on any mouse release over it.
 */
using System.Windows;
using System.Windows.Input;
using PdfCenter.UI.Helper;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.MessageBox
{
    public partial class CustomMessageBoxView
    {
        public CustomMessageBoxView()
        {
            InitializeComponent();
            // Setting the main window as owner keeps this window above it and closes it together
            // with the main window.
            Owner = Application.Current.MainWindow;
            this.PositionAndSizeWindow();
        }

        public void SetViewModel(CustomMessageBoxViewModel customMessageBoxViewModel)
        {
            DataContext = customMessageBoxViewModel;
        }

        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
