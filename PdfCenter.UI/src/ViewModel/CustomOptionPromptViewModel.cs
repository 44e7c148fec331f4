/*
 * Holds the window header, question, two option button labels and cancel button visibility for a
 * two-option prompt. Each setter raises a change notification so that a bound view updates. The
 * collection editor fills it in before showing the prompt and reads the chosen option from the
 * view afterwards.
 */
using PdfCenter.UI.Base;

namespace PdfCenter.UI.ViewModel
{
    public class CustomOptionPromptViewModel : Notifier
    {
        private string _optionOneButtonLabel;
        private string _optionTwoButtonLabel;
        private string _question;
        private string _windowHeader;

        /// <summary>
        /// Defaults to true, so the cancel button shows unless a caller sets this to false.
        /// </summary>
        private bool _cancelButtonIsVisible = true;

        public bool CancelButtonIsVisible
        {
            get { return _cancelButtonIsVisible;}

            set
            {
                _cancelButtonIsVisible = value;
                RaisePropertyChanged(() => CancelButtonIsVisible);
            }
        }

        public string OptionOneButtonLabel
        {
            get { return _optionOneButtonLabel; }

            set
            {
                _optionOneButtonLabel = value;
                RaisePropertyChanged(() => OptionOneButtonLabel);
            }
        }

        public string OptionTwoButtonLabel
        {
            get { return _optionTwoButtonLabel; }

            set
            {
                _optionTwoButtonLabel = value;
                RaisePropertyChanged(() => OptionTwoButtonLabel);
            }
        }

        public string Question
        {
            get { return _question; }

            set
            {
                _question = value;
                RaisePropertyChanged(() => Question);
            }
        }

        public string WindowHeader
        {
            get { return _windowHeader; }

            set
            {
                _windowHeader = value;
                RaisePropertyChanged(() => WindowHeader);
            }
        }
    }
}
