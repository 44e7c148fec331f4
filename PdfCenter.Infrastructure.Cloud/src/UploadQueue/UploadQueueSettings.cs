using PdfCenter.Domain;
using PdfCenter.Domain.Queue;
using PdfCenter.Domain.Model.Enum;

namespace PdfCenter.Infrastructure.Cloud.UploadQueue
{
    /// <summary>
    /// UploadQueueSettings contains different values available to queue services
    /// </summary>
    public class UploadQueueSettings : IUploadQueueSettings
    {
        private readonly UserSettingsSingleton _userSettingsSingleton;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadQueueSettings"/> class.  
        /// </summary>
        public UploadQueueSettings(string garritecDocumentServiceHost, UserSettingsSingleton userSettingsSingleton)
        {
            // Settings are read through the singleton on each property access, so user changes
            // take effect without rebuilding this object.
            _userSettingsSingleton = userSettingsSingleton;
            GarritecDocumentServiceHost = garritecDocumentServiceHost;
        } 
        
        /// <summary>
        /// Indicates whether automatic upload is enabled.
        /// </summary>
        public bool IsAutoUploadEnabled => _userSettingsSingleton.CurrentSettings.IsAutoUploadReceivedDocument;

        /// <summary>
        /// Information about Garritec document service host
        /// </summary>
        public string GarritecDocumentServiceHost { get; }
        
        /// <summary>
        /// Indicates whether automatic upload is enabled and the Garritec document service is used for upload.
        /// </summary>
        public bool UploadServiceConfigured => IsAutoUploadEnabled && UseGarritecDocumentService;

        /// <summary>
        /// Indicates whether garritec document service is used for upload.
        /// </summary>
        public bool UseGarritecDocumentService => _userSettingsSingleton.CurrentSettings.CloudService.Equals(CloudService.DocumentArchiveService);
    }
}
