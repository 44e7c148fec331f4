/*
 * Immutable data for a simple message box: its text, its SimpleMessageBoxType and the OK button
 * label. All three are fixed at construction and stored as given, with no null checks.
 */
namespace PdfCenter.UI.ViewModel
{
    using GalaSoft.MvvmLight;

    public class SimpleMessageBoxViewModel : ViewModelBase
    {
        #region Construction

        public SimpleMessageBoxViewModel(
            string messageBoxText,
            SimpleMessageBoxType messageBoxType,
            string okButtonText)
        {
            MessageBoxText = messageBoxText;
            MessageBoxType = messageBoxType;
            OkButtonText = okButtonText;
        }

        #endregion Construction

        #region Properties

        public string MessageBoxText { get; }

        public SimpleMessageBoxType MessageBoxType { get; }

        public string OkButtonText { get; }

        #endregion Properties
    }
} // namespace PdfCenter.UI.ViewModel
