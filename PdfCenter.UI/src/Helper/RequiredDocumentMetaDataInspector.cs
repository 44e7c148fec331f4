using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.UI.Helper
{
    /// <summary>
    /// Inspects the required document meta-data depending on the current settings.
    /// </summary>
    /// <seealso cref="PdfCenter.Domain.FileSystem.IRequiredDocumentMetaDataInspector" />
    [ExcludeFromCodeCoverage]
    public class RequiredDocumentMetaDataInspector : IRequiredDocumentMetaDataInspector
    {
        /// <summary>
        /// All lists below are built from the settings read at call time, so a change to the
        /// current settings takes effect on the next call without rebuilding this inspector.
        /// </summary>
        private readonly UserSettingsSingleton _userSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequiredDocumentMetaDataInspector" /> class.
        /// </summary>
        /// <param name="userSettings">The current user settings.</param>
        public RequiredDocumentMetaDataInspector(UserSettingsSingleton userSettings)
        {
            _userSettings = userSettings;
        }

        /// <summary>
        /// Gets the list of required document meta-data depending on the self-defined file name structure.
        /// </summary>
        /// <returns>
        /// The list of required document meta-data.
        /// </returns>
        public IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedFileNameStructure()
        {
            // Returns an empty list, never null, when the file name structure needs no order
            // number.
            var list = new List<DocumentMetaData>();
            if (_userSettings.CurrentSettings.FileNameStructureContainsOrderNumber)
            {
                list.Add(DocumentMetaData.OrderNumber);
            }

            return list;
        }

        /// <summary>
        /// Gets the list of required document meta-data for the selected folder structure option.
        /// </summary>
        public IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedFolderSystemOption()
        {
            // Order number comes before vehicle id when both folder options are set; callers that
            // show the list see that order.
            var list = new List<DocumentMetaData>();
            if (_userSettings.CurrentSettings.FolderStructureContainsOrderNumber)
            {
                list.Add(DocumentMetaData.OrderNumber);
            }

            if (_userSettings.CurrentSettings.FolderStructureContainsVehicleId)
            {
                list.Add(DocumentMetaData.VehicleId);
            }

            return list;
        }

        /// <summary>
        /// Gets the list of required document meta-data for the selected upload option.
        /// </summary>
        public IEnumerable<DocumentMetaData> GetListOfRequiredDataForSelectedUploadOption()
        {
            // Only the DocumentArchiveService cloud service adds requirements; every other service yields an
            // empty list. Dealer code is listed before vehicle id here.
            var list = new List<DocumentMetaData>();
            if (_userSettings.CurrentSettings.CloudService == CloudService.DocumentArchiveService)
            {
                list.Add(DocumentMetaData.DealerCode);
                list.Add(DocumentMetaData.VehicleId);
            }

            return list;
        }

        /// <summary>
        /// Gets the list of missing document meta-data for selected filename structure.
        /// </summary>
        /// <param name="documentMetaData">The document meta data.</param>
        public IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedFileNameStructure(BaseFileModel documentMetaData)
        {
            var list = new List<DocumentMetaData>();
            // A whitespace-only order number counts as missing, the same as null or empty.
            if (_userSettings.CurrentSettings.FileNameStructureContainsOrderNumber && string.IsNullOrWhiteSpace(documentMetaData.OrderNumber))
            {
                list.Add(DocumentMetaData.OrderNumber);
            }

            return list;
        }

        /// <summary>
        /// Gets the list of missing document meta-data for selected folder structure.
        /// </summary>
        /// <param name="documentMetaData">The document meta data.</param>
        public IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedFolderSystemOption(BaseFileModel documentMetaData)
        {
            var list = new List<DocumentMetaData>();
            // Each folder option is checked on its own, so a document can be missing zero, one or
            // both values.
            if (_userSettings.CurrentSettings.FolderStructureContainsOrderNumber && string.IsNullOrWhiteSpace(documentMetaData.OrderNumber))
            {
                list.Add(DocumentMetaData.OrderNumber);
            }

            if (_userSettings.CurrentSettings.FolderStructureContainsVehicleId && string.IsNullOrWhiteSpace(documentMetaData.VehicleId))
            {
                list.Add(DocumentMetaData.VehicleId);
            }

            return list;
        }

        /// <summary>
        /// Gets the list of missing document meta-data for selected upload option.
        /// </summary>
        /// <param name="documentMetaData">The document meta data.</param>
        public IEnumerable<DocumentMetaData> GetListOfMissingDataForSelectedUploadOption(BaseFileModel documentMetaData)
        {
            var list = new List<DocumentMetaData>();
            // Unlike the required list, the missing list puts vehicle id before dealer code.
            if (_userSettings.CurrentSettings.CloudService == CloudService.DocumentArchiveService && string.IsNullOrWhiteSpace(documentMetaData.VehicleId))
            {
                list.Add(DocumentMetaData.VehicleId);
            }

            if (_userSettings.CurrentSettings.CloudService == CloudService.DocumentArchiveService && string.IsNullOrWhiteSpace(documentMetaData.DealerCode))
            {
                list.Add(DocumentMetaData.DealerCode);
            }

            return list;
        }
    }
}
