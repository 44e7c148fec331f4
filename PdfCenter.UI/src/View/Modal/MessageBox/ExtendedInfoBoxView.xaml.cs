using System.Windows;
using PdfCenter.UI.ViewModel;

namespace PdfCenter.UI.View.Modal.MessageBox
{
    /// <summary>
    /// Info box with a headline (ExtendedInfoBoxViewModel); closes on its button.
    /// </summary>
    public partial class ExtendedInfoBoxView
    {
        public ExtendedInfoBoxView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        public void SetViewModel(ExtendedInfoBoxViewModel viewModel) => DataContext = viewModel;

        private void CloseWindow(object sender, RoutedEventArgs e) => Close();
    }
}
