/*
 * Holds the inputs for a dialog where the user types a custom file name. The original name, last
 * used name, order number, vehicle id and note are shown as context. The constructor strips
 * extensions from the original and last used names. NewFileName joins the typed DocumentName with
 * the extension. From outside, only DocumentName and Note can be set.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.IO;

    using Domain.Model;
    using Domain.Model.Enum;

    using GalaSoft.MvvmLight;

    public class GetFreestyleFileNameViewModel : ViewModelBase
    {
        private string _documentName;

        private string _fileExtension;

        private string _lastUsedFilename;

        private string _note;

        private string _orderNumber;

        private string _originalName;

        private string _vehicleId;
        
        public GetFreestyleFileNameViewModel(
            string originalName,
            string lastUsedFilename,
            string orderNumber,
            string vehicleId,
            NoteModel note,
            string fileExtension = ".pdf")
        {
            // Starts as null, so until the user types a name NewFileName is just the extension,
            // for example ".pdf".
            _documentName = null;
            _fileExtension = fileExtension;
            // A null or blank last name becomes null rather than empty. Otherwise the directory
            // and extension are dropped, so "C:\a\b.pdf" becomes "b".
            _lastUsedFilename = !string.IsNullOrWhiteSpace(lastUsedFilename) ? Path.GetFileNameWithoutExtension(lastUsedFilename) : null;
            // A missing note, or a note with null content, gives an empty string, so the bound
            // text is never null.
            _note = note?.Content ?? String.Empty;
            _orderNumber = orderNumber;
            // Path.GetFileNameWithoutExtension returns null for null input, so a null original
            // name stays null.
            _originalName = Path.GetFileNameWithoutExtension(originalName);
            _vehicleId = vehicleId;
        }

        public string DocumentName
        {
            get
            {
                return _documentName;
            }

            set
            {
                _documentName = value;
                RaisePropertyChanged(() => DocumentName);
            }
        }

        public string FileExtension
        {
            get
            {
                return _fileExtension;
            }

            private set
            {
                _fileExtension = value;
                RaisePropertyChanged(() => FileExtension);
            }
        }

        public string LastUsedFilename
        {
            get
            {
                return _lastUsedFilename;
            }

            private set
            {
                _lastUsedFilename = value;
                RaisePropertyChanged(() => LastUsedFilename);
            }
        }

        /// <summary>
        /// Computed on each read and raises no change of its own when DocumentName changes.
        /// DocumentName "Invoice" with ".pdf" gives "Invoice.pdf".
        /// </summary>
        public string NewFileName => DocumentName + FileExtension;

        public string Note
        {
            get
            {
                return _note;
            }

            set
            {
                _note = value;
                RaisePropertyChanged(() => Note);
            }
        }

        public string OrderNumber
        {
            get
            {
                return _orderNumber;
            }

            private set
            {
                _orderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        public string OriginalName
        {
            get
            {
                return _originalName;
            }

            private set
            {
                _originalName = value;
                RaisePropertyChanged(() => OriginalName);
            }
        }

        public string VehicleId
        {
            get
            {
                return _vehicleId;
            }

            private set
            {
                _vehicleId = value;
                RaisePropertyChanged(() => VehicleId);
            }
        }
    }
}
