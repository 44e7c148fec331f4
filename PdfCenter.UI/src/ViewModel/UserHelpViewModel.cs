/*
 * Backs the help tab. It supplies the tab title, a selected and an unselected tab icon, and a
 * command that opens the help document for a chosen category in the system's default viewer.
 */
namespace PdfCenter.UI.ViewModel
{
    using System.Windows.Media.Imaging;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using PdfCenter.UI.Enums;
    using PdfCenter.UI.Helper;
    using PdfCenter.UI.Helper.Services;
    using PdfCenter.UI.Properties;

    public class UserHelpViewModel : ViewModelBase
    {
        #region Fields

        #region Backing Fields

        private RelayCommand<HelpDocumentCategory> _openHelpDocumentCommand;

        #endregion Backing Fields

        #endregion Fields

        #region Properties

        public string DisplayedTitle => Resources.Header_Help;

        /// <summary>
        /// The loader is called on every read, and nothing is cached in this class, so each binding
        /// evaluation asks for the image again.
        /// </summary>
        public BitmapImage SelectedIconImage => ResourceHelper.LoadImageFromResources("tab_help_act.png");

        public BitmapImage UnselectedIconImage => ResourceHelper.LoadImageFromResources("tab_help_inact.png");

        public RelayCommand<HelpDocumentCategory> OpenHelpDocumentCommand
        {
            get
            {
                if (_openHelpDocumentCommand == null)
                {
                    // Created once and reused. The view must pass a HelpDocumentCategory as the
                    // command parameter, because the generic RelayCommand hands that parameter to
                    // OnOpenHelpDocument as the category.
                    _openHelpDocumentCommand = new RelayCommand<HelpDocumentCategory>(OnOpenHelpDocument);
                }

                return _openHelpDocumentCommand;
            }
        }

        #endregion Properties

        #region Methods

        private void OnOpenHelpDocument(HelpDocumentCategory helpDocumentCategory)
        {
            // A new service is created for each call, so no state carries over between openings.
            var helpDocumentService = new HelpDocumentService();
            helpDocumentService.ShowHelpDocumentInDefaultViewer(helpDocumentCategory);
        }

        #endregion Methods
    }
} // namespace PdfCenter.UI.ViewModel
