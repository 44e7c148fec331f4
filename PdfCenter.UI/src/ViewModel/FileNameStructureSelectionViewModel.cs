/*
 * Backs a dialog where the user picks a file name layout and sees a sample name for it. Setting
 * SelectedFileNameStructure also raises a change for SettingAsExample, so the preview refreshes
 * with each choice. Cancel and confirm record the outcome in Cancelled and then raise CloseEvent.
 * A listener can then read Cancelled and the selection once the dialog closes.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.Reflection;

    using Common.Logging;

    using Domain.Model;
    using Domain.Model.Enum;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using Properties;

    public class FileNameStructureSelectionViewModel : ViewModelBase
    {
        private const string FileExtension = ".pdf";

        /// <summary>
        /// Sample original name used only to build the preview text. It is never parsed.
        /// </summary>
        private const string FixedExampleForOriginalFileName = "XD_PROT_20210621_1112_car246203_WDD2462031N183947_BR246";

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly string _separator;

        private RelayCommand _cancelCommand;

        private RelayCommand _confirmStructureCommand;

        private FileNameStructure _selectedFileNameStructure;

        /// <summary>
        /// SelectedFileNameStructure is assigned before _separator, so the preview notification
        /// raised by that setter fires while the separator is still null. An interpolated null adds
        /// nothing, so a read at that moment shows no separator.
        /// </summary>
        public FileNameStructureSelectionViewModel(FileNameStructure currentFileNameStructure)
        {
            SelectedFileNameStructure = currentFileNameStructure;
            _separator = Settings.Default.FileNameSeparator;
        }

        /// <summary>
        /// Leaves the separator null and the structure at its enum default. Prefix and postfix
        /// previews then join their parts with no separator.
        /// </summary>
        public FileNameStructureSelectionViewModel()
        {
        }

        public event EventHandler CloseEvent;

        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));

        public bool Cancelled { get; private set; } 

        public RelayCommand ConfirmStructureCommand => _confirmStructureCommand ?? (_confirmStructureCommand = new RelayCommand(OnConfirm));
        
        public FileNameStructure SelectedFileNameStructure
        {
            get
            {
                return _selectedFileNameStructure;
            }

            set
            {
                _selectedFileNameStructure = value;
                RaisePropertyChanged(() => SelectedFileNameStructure);
                RaisePropertyChanged(() => SettingAsExample);
            }
        }

        /// <summary>
        /// With separator "_", OrderNumberAsPrefix yields the order number label, "_", the sample
        /// name and ".pdf". Freestyle shows only its resource text, with no extension.
        /// </summary>
        public string SettingAsExample
        {
            get
            {
                // OrderNumberAsPrefix puts the order number label first and OrderNumberAsPostfix puts it last, each joined to
                // the fixed original name by the separator. Any other layout shows only the
                // original name plus ".pdf".
                return this.SelectedFileNameStructure switch
                {
                    FileNameStructure.OrderNumberAsPrefix =>
                            $"{Resources.Label_ExampleForOrderNumber}{_separator}{FixedExampleForOriginalFileName}{FileExtension}",
                    FileNameStructure.OrderNumberAsPostfix =>
                            $"{FixedExampleForOriginalFileName}{_separator}{Resources.Label_ExampleForOrderNumber}{FileExtension}",
                    FileNameStructure.Freestyle => $"{Resources.Label_FileNameStructureFreestyleExample}",
                    _ =>
                            $"{FixedExampleForOriginalFileName}{FileExtension}"
                };
            }
        }

        /// <summary>
        /// Cancelled is set before CloseEvent fires, so handlers see the final outcome.
        /// </summary>
        private void OnCancel()
        {
            Logger.Debug("User cancelled dialog.");
            Cancelled = true;
            RaiseCloseEvent();
        }

        /// <summary>
        /// Resets Cancelled to false, so a dialog instance reused after a cancel reports the
        /// confirm correctly.
        /// </summary>
        private void OnConfirm()
        {
            Logger.Debug("User confirmed selection.");
            Cancelled = false;
            RaiseCloseEvent();
        }

        private void RaiseCloseEvent()
        {
            CloseEvent?.Invoke(this, new EventArgs());
        }
    }
}
