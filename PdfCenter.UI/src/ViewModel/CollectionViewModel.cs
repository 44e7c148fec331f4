/*
 * Represents one saved collection of documents: its file path, creation time, vehicle id, order
 * number and the BaseFileViewModels it contains. Each change to that list is written back through
 * the collection service under the collection's full file name. The exception is
 * AddPdfDocumentWithoutCollectionChanged, which suppresses the handler so documents can be added
 * without a repository update.
 */
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.UI.Base;
using PdfCenter.UI.Helper.Services;
using PdfCenter.UI.Messages;
using PdfCenter.UI.Properties;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace PdfCenter.UI.ViewModel
{
    public class CollectionViewModel : Notifier
    {
        #region explicit constructors

        public CollectionViewModel(ICollectionService collectionService)
        {
            _collectionService = collectionService;
            // Persisting changes starts out enabled; only the silent add method switches it off,
            // and only for a moment.
            _collectionChangedActive = true;
        }

        #endregion

        #region properties

        /// <summary>
        /// Created lazily, so the change handler is attached once, to the single list instance this
        /// property returns.
        /// </summary>
        public ObservableCollection<BaseFileViewModel> BaseFileViewModels
        {
            get
            {
                if (_baseFileViewModels == null)
                {
                    _baseFileViewModels = new ObservableCollection<BaseFileViewModel>();
                    _baseFileViewModels.CollectionChanged += BaseFileViewModelsCollectionChanged;
                }

                return _baseFileViewModels;
            }
        }

        public DateTime CreateDateTime
        {
            get => _createdDateTime;

            set
            {
                _createdDateTime = value;
                RaisePropertyChanged(() => CreateDateTime);
            }
        }

        public string DisplayName
        {
            get
            {
                try
                {
                    return Path.GetFileNameWithoutExtension(FullQualifiedFileName);
                }
                catch (Exception)
                {
                    return FullQualifiedFileName;
                }
            }
        }

        /// <summary>
        /// A null or empty backing value reads as an empty string, so bindings never see null.
        /// </summary>
        public string FIN
        {
            get
            {
                if (string.IsNullOrEmpty(_fin))
                {
                    return string.Empty;
                }

                return _fin;
            }

            set
            {
                _fin = value;
                RaisePropertyChanged(() => FIN);
            }
        }

        public string FullQualifiedFileName
        {
            get => _fullQualifiedFileName;

            // DisplayName and Name are derived from this path; DisplayName is notified here, Name
            // is not.
            set
            {
                _fullQualifiedFileName = value;
                RaisePropertyChanged(() => FullQualifiedFileName);
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public string Name => Path.GetFileName(FullQualifiedFileName);

        /// <summary>
        /// Follows the same null-to-empty rule as FIN.
        /// </summary>
        public string OrderNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_orderNumber))
                {
                    return string.Empty;
                }

                return _orderNumber;
            }

            set
            {
                _orderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        #endregion

        #region methods

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "pdfDocument")]
        public void AddPdfDocumentWithoutCollectionChanged(BaseFileViewModel document)
        {
            // Null documents are ignored. The flag is cleared around the Add so the change handler
            // skips persisting and skips notification.
            if (document != null)
            {
                _collectionChangedActive = false;
                BaseFileViewModels.Add(document);
                _collectionChangedActive = true;
            }
        }

        /// <summary>
        /// Sends the entire current list together with the collection path, so the service gets the
        /// full state after each change rather than only the difference. BaseFileViewModels is then
        /// re-announced to bindings.
        /// </summary>
        private void BaseFileViewModelsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (_collectionChangedActive)
            {
                _collectionService.UpdateCollectionRepository(BaseFileViewModels, FullQualifiedFileName);
                RaisePropertyChanged(() => BaseFileViewModels);
            }
        }

        #endregion

        #region fields

        private readonly ICollectionService _collectionService;
        private ObservableCollection<BaseFileViewModel>? _baseFileViewModels;
        private bool _collectionChangedActive;
        private DateTime _createdDateTime;
        private string? _fin;
        /// <summary>
        /// Starts as null despite its type. Path methods return null for a null path, so
        /// DisplayName and Name read null until a path is set.
        /// </summary>
        private string _fullQualifiedFileName = null!;
        private string? _orderNumber;

        #endregion
    }
}
