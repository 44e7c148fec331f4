/*
 * Backs a dialog where the user picks one collection. Confirming copies the pick into the main
 * view proxy's SelectedCollection and closes with true; cancelling closes with false. Both go
 * through CloseEvent with DialogResultEventArgs. The injected services are stored so that
 * OnManageCollections can build the edit and selection views with the same dependencies. That
 * method opens the edit view at once when the proxy already has a selection. Otherwise it shows a
 * selection view first, or shows an error when there are no collections.
 */
using System;
using System.Linq;
using System.Windows;
using Common.Logging;
using GalaSoft.MvvmLight.Command;
using PdfCenter.Domain;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.FS;
using PdfCenter.UI.Base;
using PdfCenter.UI.DataObjects;
using PdfCenter.UI.Helper;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.Properties;
using PdfCenter.UI.View.Main;


// ReSharper disable InconsistentNaming

namespace PdfCenter.UI.ViewModel
{
    /// <summary>
    /// Lets the user pick a collection, sets it as the main view's current selection, and closes with OK
    /// so that the caller opens the edit dialog for it.
    /// </summary>
    public class CollectionSelectionViewModel : Notifier
    {
        #region Constructor

        /// <summary>
        /// Apart from the proxy, these services are used here only to be passed to the views that
        /// OnManageCollections creates.
        /// </summary>
        private readonly IInstalledPrintersService _installedPrintersService;
        private readonly IFolderOperations _folderOperations;
        private readonly IFileOperationHelper _fileOperations;
        private readonly ICollectionService _collectionService;
        private readonly IMainViewModelProxy _mainViewModelProxy;
        private readonly IToolTipService _toolTipService;
        private readonly UserSettingsSingleton _userSettings;

        /// <summary>
        /// The local choice; it reaches the proxy only on confirm, so cancelling leaves the proxy's
        /// selection unchanged.
        /// </summary>
        private CollectionViewModel _selectedCollection;

        public CollectionSelectionViewModel(IToolTipService toolTipService, IMainViewModelProxy mainViewModelProxy,
            UserSettingsSingleton userSettings, IInstalledPrintersService installedPrintersService,
            IFolderOperations folderOperations, IFileOperationHelper fileOperations, ICollectionService collectionService)
        {
            _toolTipService = toolTipService;
            _mainViewModelProxy = mainViewModelProxy;
            _userSettings = userSettings;
            _installedPrintersService = installedPrintersService;
            _folderOperations = folderOperations;
            _fileOperations = fileOperations;
            _collectionService = collectionService;
        }

        #endregion Constructor

        /// <summary>
        /// Same proxy instance as the private field, exposed for binding and for the handlers.
        /// </summary>
        public IMainViewModelProxy ViewModelProxy => _mainViewModelProxy;
        public event EventHandler CloseEvent;

        /// <summary>
        /// Gets or sets selectedCollection.
        /// </summary>
        public CollectionViewModel SelectedCollection
        {
            get
            {
                return _selectedCollection;
            }

            set
            {
                _selectedCollection = value;
                RaisePropertyChanged(() => SelectedCollection);
            }
        }

        #region OnEvents

        #region RelayCommands

        private RelayCommand _cancelCommand;
        private RelayCommand _confirmCommand;
        public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));

        public RelayCommand ConfirmCommand => _confirmCommand ?? (_confirmCommand = new RelayCommand(OnConfirm));

        #endregion RelayCommands

        private void OnCancel()
        {
            RaiseCloseEvent(false);
        }

        private void OnConfirm()
        {
            // With nothing selected, the dialog stays open and an error box is shown.
            if (SelectedCollection != null)
            {
                // The caller opens the edit dialog for the proxy's selection once this closes with OK.
                ViewModelProxy.SelectedCollection = SelectedCollection;
                RaiseCloseEvent(true);
            }
            else
            {
                var showResultHelper = new ShowResultHelper();
                Logger.Info("ShowErrorMessageBox with message (MessageBox_NoCollectionSelected) " + Resources.MessageBox_NoCollectionSelected);
                showResultHelper.ShowErrorMessageBox(Resources.MessageBox_NoCollectionSelected, interval: 4);
            }
        }

        private void OnManageCollections()
        {
            // An existing selection on the proxy skips the picker entirely.
            if (ViewModelProxy.SelectedCollection != null)
            {
                var view = new CollectionPdfDocumentEditView(_mainViewModelProxy, _userSettings, _installedPrintersService, _folderOperations, _fileOperations ,_collectionService);
                try
                {
                    // Owner is the single active window. If more than one is active, the exception
                    // falls back to the main window; if none is active, Owner stays null.
                    view.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                }
                catch (Exception)
                {
                    view.Owner = Application.Current.MainWindow;
                }
                view.ShowDialog();
            }
            else
            {
                // A null or empty collection list goes to the error branch, so the picker never
                // opens with nothing to choose from.
                if (ViewModelProxy.Collections != null && ViewModelProxy.Collections.Any())
                {
                    var collectionSelectionView = new CollectionSelectionView(_toolTipService, _mainViewModelProxy, _userSettings, _installedPrintersService, _folderOperations, _fileOperations ,_collectionService);

                    try
                    {
                        collectionSelectionView.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                    }
                    catch (Exception)
                    {
                        collectionSelectionView.Owner = Application.Current.MainWindow;
                    }

                    var result = collectionSelectionView.ShowDialog();
                    // ShowDialog returns a nullable bool; only an explicit true goes on to the
                    // edit view, and false or null ends here.
                    if (result.HasValue)
                    {
                        if (result.Value)
                        {
                            var view = new CollectionPdfDocumentEditView(_mainViewModelProxy, _userSettings, _installedPrintersService, _folderOperations, _fileOperations,
                                _collectionService);

                            try
                            {
                                view.Owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
                            }
                            catch (Exception)
                            {
                                view.Owner = Application.Current.MainWindow;
                            }

                            view.ShowDialog();
                        }
                    }
                }
                else
                {
                    var showResultHelper = new ShowResultHelper();
                    Logger.Info("ShowErrorMessageBox with message (MessageBox_CollectionListEmpty) " + Resources.MessageBox_CollectionListEmpty);
                    showResultHelper.ShowErrorMessageBox(Resources.MessageBox_CollectionListEmpty, null, false, 4);
                }
            }
        }

        #endregion OnEvents

        private void RaiseCloseEvent(bool ok)
        {
            // Listeners get the OK flag through DialogResultEventArgs.
            CloseEvent?.Invoke(this, new DialogResultEventArgs(ok));
        }

        /// <summary>
        /// The logger takes its name from the declaring type, found by reflection.
        /// </summary>
        private static readonly ILog Logger =
            LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
    }
}
