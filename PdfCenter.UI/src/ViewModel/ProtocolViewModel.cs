/*
 * Shows a protocol text and offers commands to copy it to the clipboard or clear it. Both commands
 * are created on first access and then reused. The copy command logs its outcome and reports
 * success or failure in a message box.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.Reflection;
    using Common.Logging;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using PdfCenter.UI.Helper;
    using PdfCenter.UI.Properties;

    public class ProtocolViewModel : ViewModelBase
    {
        #region Fields

        #region Constants

        /// <summary>
        /// The current method here is the static initializer, so DeclaringType is this class, and
        /// the logger is named after it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #endregion Constants

        #region Backing Fields

        private RelayCommand _copyProtocolToClipboardCommand;
        private RelayCommand _emptyProtocolCommand;

        #endregion Backing Fields

        #endregion Fields

        #region Construction

        public ProtocolViewModel(string protocolContent)
        {
            ProtocolContent = protocolContent;
        }

        #endregion Construction

        #region Properties

        public RelayCommand CopyProtocolToClipboardCommand
        {
            get
            {
                // Created once and cached, so every binding gets the same command instance.
                if (_copyProtocolToClipboardCommand == null)
                {
                    _copyProtocolToClipboardCommand = new RelayCommand(OnCopyProtocolToClipboard);
                }

                return _copyProtocolToClipboardCommand;
            }
        }

        public RelayCommand EmptyProtocolCommand
        {
            get
            {
                if (_emptyProtocolCommand == null)
                {
                    _emptyProtocolCommand = new RelayCommand(OnEmptyProtocol);
                }

                return _emptyProtocolCommand;
            }
        }

        /// <summary>
        /// Assignments through this setter raise no change notification; OnEmptyProtocol raises it
        /// itself.
        /// </summary>
        public string ProtocolContent { get; set; }

        #endregion Properties

        #region Methods

        #region Methods

        private void OnCopyProtocolToClipboard()
        {
            try
            {
                // Clipboard calls can throw, for example when another process holds the clipboard
                // open. Any exception from these two calls goes to the catch block, which shows
                // the error box instead of the success box.
                System.Windows.Clipboard.Clear();
                System.Windows.Clipboard.SetDataObject(ProtocolContent);

                var showResultHelper = new ShowResultHelper();

                Logger.Info($"ShowErrorMessageBox with message (MessageBox_CopyToClipboardSuccessful) {Resources.MessageBox_CopyToClipboardSuccessful}");
                showResultHelper.ShowSuccessMessageBox(Resources.MessageBox_CopyToClipboardSuccessful);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack trace.
                Logger.Error($"Could not use Clipboard! {ex.Message}");

                var showResultHelper = new ShowResultHelper();

                Logger.Info($"ShowErrorMessageBox with message (MessageBox_CouldNotCopyToClipboard) {Resources.MessageBox_CouldNotCopyToClipboard}");
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_CouldNotCopyToClipboard);
            }
        }

        private void OnEmptyProtocol()
        {
            ProtocolContent = string.Empty;
            // Without this notification, a bound view would keep showing the old text after
            // clearing.
            RaisePropertyChanged(nameof(ProtocolContent));
        }

        #endregion Methods

        #endregion Methods
    }
} // namespace PdfCenter.UI.ViewModel
