/*
 * Holds the editable metadata of one document (dealer code, order number, vehicle id and free user
 * input) along with its read-only name and date strings, and tells bound views which fields are
 * valid. Each editable setter trims the value, then raises a change for the field and for its
 * matching validity property, so the view re-reads validity after every edit. The dealer code,
 * order number and vehicle id checks ask the injected inspector which data the selected upload,
 * file name and folder options require. Validate combines all four checks.
 */
namespace PdfCenter.UI.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Domain.FileSystem;
    using Infrastructure.FS;
    using Base;
    using Infrastructure.Platform;
    
    public class DocumentAttributesViewModel : Notifier
    {
        /// <summary>
        /// Source of the lists of required metadata. Each validity getter queries it again, so a
        /// changed selection is seen on the next read, but this class raises no notification when
        /// those options change.
        /// </summary>
        private readonly IRequiredDocumentMetaDataInspector _requiredDocumentMetaDataInspector;

        private string _dealerCode;

        private string _orderNumber;

        private string _userInput;

        private string _vehicleId;

        [ExcludeFromCodeCoverage]
        public DocumentAttributesViewModel(
            IRequiredDocumentMetaDataInspector requiredDocumentMetaDataInspector,
            string originalName,
            string orderNumber,
            string vehicleId,
            string dealerCode,
            string userInput,
            DateTime receivedDate,
            DateTime savedDate,
            DateTime printedDate,
            DateTime uploadDate)
        {
            _requiredDocumentMetaDataInspector = requiredDocumentMetaDataInspector;
            _orderNumber = orderNumber; // Use this constructor parameter because the property setter triggers validations!
            _vehicleId = vehicleId; // Use this constructor parameter because the property setter triggers validations!
            _userInput = userInput; // Use this constructor parameter because the property setter triggers validations!
            // OriginalName and the four date strings are fixed at construction and never raise
            // changes.
            OriginalName = originalName;
            DealerCode = dealerCode; // Use property setter to allow RaisePropertyChanged() to be called!
            ReceivedDate = ConvertDateToDisplayString(receivedDate);
            SavedDate = ConvertDateToDisplayString(savedDate);
            PrintedDate = ConvertDateToDisplayString(printedDate);
            UploadDate = ConvertDateToDisplayString(uploadDate);
        }

        /// <summary>
        /// Formats with the general "G" pattern of the current culture. A date with zero ticks,
        /// which is default(DateTime), becomes "-", so an unset printed date shows as "-".
        /// </summary>
        private string ConvertDateToDisplayString(DateTime dateTime)
        {
            return dateTime.Ticks > 0 ? dateTime.ToString("G") : "-";
        }

        [DefaultValue(null)]
        public string DealerCode
        {
            get
            {
                return _dealerCode; 
            }

            set
            {
                // Trimming turns a whitespace-only value into an empty string, and null stays
                // null. The validity checks treat both as missing.
                _dealerCode = value?.Trim(); 
                RaisePropertyChanged("DealerCode"); // Name it explicit for better maintenance!
                RaisePropertyChanged("IsDealerCodeValid"); // Validation!
            }
        }

        [DefaultValue(null)]
        public string OrderNumber
        {
            get
            {
                return _orderNumber; 
            }

            set
            {
                _orderNumber = value?.Trim();
                // Name it explicit for better maintenance!
                RaisePropertyChanged("OrderNumber");

                // Validation!
                RaisePropertyChanged("IsOrderNumberValid"); 
            }
        }
    
        public string OriginalName { get; }

        public string PrintedDate { get; }

        public string ReceivedDate { get; }

        public string SavedDate { get; }

        public string UploadDate { get; }

        [DefaultValue(null)] 
        public string UserInput
        {
            get
            {
                return _userInput;
            }

            set
            {
                _userInput = value?.Trim();
                RaisePropertyChanged("UserInput"); // Name it explicit for better maintenance!
                RaisePropertyChanged("IsUserInputForFileNameValid"); // Validation!
            }
        }

        [DefaultValue(null)]
        public string VehicleId
        {
            get
            {
                return _vehicleId;
            }

            set
            {
                _vehicleId = value?.Trim();
                RaisePropertyChanged("VehicleId"); // Name it explicit for better maintenance!
                RaisePropertyChanged("IsVehicleIdValid"); // Validation!
            }
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first false check. Each check that is reached queries
        /// the inspector again.
        /// </summary>
        public bool Validate()
        {
            return IsDealerCodeValid && IsOrderNumberValid && IsUserInputForFileNameValid && IsVehicleIdValid;
        }

        /// <summary>
        /// Valid when the upload option does not require a dealer code, or when a non-blank code is
        /// present. Unlike the order number and vehicle id checks, it consults neither the file
        /// name structure nor the folder option, and it applies no file name check.
        /// </summary>
        public bool IsDealerCodeValid
        {
            get
            {
                return _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedUploadOption()
                           .Contains(DocumentMetaData.DealerCode) == false
                       || !string.IsNullOrWhiteSpace(this.DealerCode);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as (not required by the upload,
        /// file name or folder option, and blank) or (non-blank and IsValidFileName). A blank value
        /// is therefore invalid if any one of the three lists requires it. A non-blank value that
        /// fails IsValidFileName is invalid even when nothing requires it.
        /// </summary>
        public bool IsOrderNumberValid
        {
            get
            {
                return _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedUploadOption()
                               .Contains(DocumentMetaData.OrderNumber) == false
                           && _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedFileNameStructure()
                               .Contains(DocumentMetaData.OrderNumber) == false
                           && _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedFolderSystemOption()
                               .Contains(DocumentMetaData.OrderNumber) == false
                           && string.IsNullOrWhiteSpace(this.OrderNumber)
                       || !string.IsNullOrWhiteSpace(this.OrderNumber) && this.OrderNumber.IsValidFileName();
            }
        }
        
        /// <summary>
        /// User input is never required, so null or empty passes. Values written by the setter are
        /// trimmed, so whitespace-only input set there becomes empty and passes.
        /// </summary>
        public bool IsUserInputForFileNameValid
        {
            get
            {
                return string.IsNullOrEmpty(this.UserInput) || this.UserInput.IsValidFileName();
            }
        }

        /// <summary>
        /// Same shape as IsOrderNumberValid, applied to VehicleId. Blank passes only when none of
        /// the three required-data lists contains VehicleId.
        /// </summary>
        public bool IsVehicleIdValid
        {
            get
            {
                return _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedUploadOption()
                           .Contains(DocumentMetaData.VehicleId) == false
                           && _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedFileNameStructure()
                               .Contains(DocumentMetaData.VehicleId) == false
                           && _requiredDocumentMetaDataInspector.GetListOfRequiredDataForSelectedFolderSystemOption()
                               .Contains(DocumentMetaData.VehicleId) == false
                           && string.IsNullOrWhiteSpace(this.VehicleId)
                       || !string.IsNullOrWhiteSpace(this.VehicleId) && this.VehicleId.IsValidFileName();
            }
        }
    }
}
