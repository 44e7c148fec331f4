/*
 * Keeps a list of file view models and exposes a sorted, filterable view of it for binding. The
 * constructor copies the given list into an observable collection and wraps it in a
 * CollectionViewSource. That source sorts by ReceivedDate, newest first, and runs a filter handler
 * on each item. Three flags narrow the view to documents not yet saved, printed or uploaded, and
 * each flag setter refreshes the view. Add and Remove change only the owned collection, and the
 * view follows those changes because it is bound to that collection.
 */
namespace PdfCenter.UI.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Data;
    using PdfCenter.Domain.Model.Enum;
    using PdfCenter.UI.Base;

    public class DocumentListsViewModel : Notifier
    {
        #region Fields

        #region Fields

        /// <summary>
        /// Owned copy of the constructor's list, so later Add and Remove calls never touch the
        /// caller's list.
        /// </summary>
        private readonly ObservableCollection<BaseFileViewModel> _allFileViewModels;
        private readonly CollectionViewSource _printAndSaveAndUploadView;
        private bool _filterForNotPrinted;
        private bool _filterForNotSaved;
        private bool _filterForNotUploaded;

        #endregion Fields

        #endregion Fields

        #region Construction

        public DocumentListsViewModel(
            IList<BaseFileViewModel> baseFileViewModels)
        {
            _printAndSaveAndUploadView = new CollectionViewSource();

            _allFileViewModels = new ObservableCollection<BaseFileViewModel>(baseFileViewModels);
            // The View exists only once Source is set, so the filter wiring and the sort
            // description below must come after this assignment.
            _printAndSaveAndUploadView.Source = _allFileViewModels;
            _printAndSaveAndUploadView.Filter += PrintAndSaveAndUploadViewOnFilter;
            // Live filtering re-evaluates items when SavedState, PrintedState or UploadState change.
            _printAndSaveAndUploadView.IsLiveFilteringRequested = true;
            _printAndSaveAndUploadView.LiveFilteringProperties.Add(nameof(BaseFileViewModel.SavedState));
            _printAndSaveAndUploadView.LiveFilteringProperties.Add(nameof(BaseFileViewModel.PrintedState));
            _printAndSaveAndUploadView.LiveFilteringProperties.Add(nameof(BaseFileViewModel.UploadState));

            // Display order comes from this sort, not from insertion order. A document received
            // later shows above an earlier one wherever it sits in the collection.
            var receivedDateDesc = new SortDescription(nameof(BaseFileViewModel.ReceivedDate), ListSortDirection.Descending);
            _printAndSaveAndUploadView.View.SortDescriptions.Add(receivedDateDesc);
        }

        #endregion Construction

        #region Properties

        public ICollectionView DocumentsForPrintAndSaveAndUpload => _printAndSaveAndUploadView.View;

        public bool FilterForNotPrinted
        {
            get => _filterForNotPrinted;
            set
            {
                // The flags are not live-filtering properties, so Refresh is needed to run the
                // filter again over every item.
                _filterForNotPrinted = value;
                _printAndSaveAndUploadView.View.Refresh();
            }
        }

        public bool FilterForNotSaved
        {
            get => _filterForNotSaved;
            set
            {
                _filterForNotSaved = value;
                _printAndSaveAndUploadView.View.Refresh();
            }
        }

        public bool FilterForNotUploaded
        {
            get => _filterForNotUploaded;
            set
            {
                _filterForNotUploaded = value;
                _printAndSaveAndUploadView.View.Refresh();
            }
        }

        #endregion Properties

        #region Methods

        public void Add(BaseFileViewModel baseFileViewModel)
        {
            // Index 0 puts the newest addition first in the collection, but the view still orders
            // items by ReceivedDate.
            _allFileViewModels.Insert(0, baseFileViewModel);
        }

        public void Remove(BaseFileViewModel baseFileViewModel)
        {
            _allFileViewModels.Remove(baseFileViewModel);
        }

        /// <summary>
        /// Runs per item on Refresh and, through live filtering, when an item's SavedState,
        /// PrintedState or UploadState changes. For example, with FilterForNotSaved and
        /// FilterForNotPrinted on, an item that is Saved but not Printed is rejected.
        /// </summary>
        private void PrintAndSaveAndUploadViewOnFilter(object sender, FilterEventArgs e)
        {
            if (e.Item is BaseFileViewModel baseFileViewModel)
            {
                // Each active flag hides items whose state is Saved/Printed/Uploaded; with all flags off every
                // document is shown.
                e.Accepted = (!FilterForNotSaved || (FilterForNotSaved && baseFileViewModel.SavedState != SaveState.Saved))
                             && (!FilterForNotPrinted || (FilterForNotPrinted && baseFileViewModel.PrintedState != PrintState.Printed))
                             && (!FilterForNotUploaded || (FilterForNotUploaded && baseFileViewModel.UploadState != UploadState.Uploaded));
            }
            else
            {
                // Any item that is not a BaseFileViewModel is never shown.
                e.Accepted = false;
            }
        }

        #endregion Methods
    }
} // namespace PdfCenter.UI.ViewModel
