/*
 * Backs a three-way choice dialog: base path and structure, base path only, or cancel. Each
 * command sets its own flag and then raises CloseEvent with empty EventArgs. The caller therefore
 * reads the outcome from BaseFolderAndStructureSelected, OnlyBaseFolderSelected or Cancelled after
 * the close, not from the event. The flags are only ever set to true here, so a fresh instance is
 * needed for each question.
 */
using System;
using Common.Logging;
using GalaSoft.MvvmLight.Command;
using PdfCenter.UI.Base;

namespace PdfCenter.UI.ViewModel
{
    public class DefaultSavePathSelectionViewModel : Notifier
    {
        #region Constructor

        public DefaultSavePathSelectionViewModel()
        {
        }

        #endregion Constructor

        #region members

        public event EventHandler CloseEvent;

        #endregion members


        #region properties

        /// <summary>
        /// True only after the base-path-and-structure command has run.
        /// </summary>
        public bool BaseFolderAndStructureSelected { get; private set; }

        #endregion properties

        #region RelayCommands

        private RelayCommand _basePathAndStructureCommand;
        private RelayCommand _basePathOnlyCommand;
        private RelayCommand _cancelCommand;
        /// <summary>
        /// True only after the cancel command has run; all three flags false means no command ran.
        /// </summary>
        public bool Cancelled { get; private set; }

        public RelayCommand BasePathAndStructureCommand
        {
            get
            {
                return _basePathAndStructureCommand ?? (_basePathAndStructureCommand = new RelayCommand(OnSetBasePathAndStructure));
            }
        }

        public RelayCommand BasePathOnlyCommand
        {
            get
            {
                return _basePathOnlyCommand ?? (_basePathOnlyCommand = new RelayCommand(OnSetBasePathOnly));
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));
            }
        }

        #endregion RelayCommands

        /// <summary>
        /// True only after the base-path-only command has run.
        /// </summary>
        public bool OnlyBaseFolderSelected { get; private set; }

        #region OnEvents

        private void OnCancel()
        {
            Logger.Debug("User cancelled dialog.");
            // The flag is set before the close event, so a listener that reads it on close already
            // sees the choice.
            Cancelled = true;
            RaiseCloseEvent();
        }

        private void OnSetBasePathAndStructure()
        {
            Logger.Debug("User chose 'base path and structure' option.");
            BaseFolderAndStructureSelected = true;
            RaiseCloseEvent();
        }

        private void OnSetBasePathOnly()
        {
            Logger.Debug("User chose 'base path only' option.");
            OnlyBaseFolderSelected = true;
            RaiseCloseEvent();
        }

        #endregion OnEvents

        /// <summary>
        /// The logger takes its name from the declaring type, found by reflection.
        /// </summary>
        private static readonly ILog Logger =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        private void RaiseCloseEvent()
        {
            // Carries no data; the choice is carried by the flags set just before this call.
            CloseEvent?.Invoke(this, new EventArgs());
        }
    }
}
