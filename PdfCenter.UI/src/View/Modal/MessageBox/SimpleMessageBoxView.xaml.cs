/*
 * Code-behind for a message box window owned by the main window that has no view model of its own
 * and closes on a markup-wired routed event, a mouse press or a stylus press.
 */
using System.Windows;
using System.Windows.Input;
using PdfCenter.UI.Helper;

namespace PdfCenter.UI.View.Modal.MessageBox
{
    public partial class SimpleMessageBoxView
    {
        public SimpleMessageBoxView()
        {
            InitializeComponent();
            // The owner is set right after the window's components are initialized and before the
            // helper extension positions and sizes the window.
            Owner = Application.Current.MainWindow;
            this.PositionAndSizeWindow();
        }

        private void CloseWindow(object sender, RoutedEventArgs e) => Close();
        private void SimpleMessageBox_MouseDown(object sender, MouseButtonEventArgs e) => Close();
        private void SimpleMessageBoxView_OnStylusDown(object sender, StylusEventArgs e) => Close();
    }
}
