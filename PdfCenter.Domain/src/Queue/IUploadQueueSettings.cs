/*
 * Read-only settings for the upload queue: three switches and one host string, exposed as getters
 * only.
 */
namespace PdfCenter.Domain.Queue
{
    public interface IUploadQueueSettings
    {
        bool IsAutoUploadEnabled { get; }
        bool UploadServiceConfigured { get; }
        bool UseGarritecDocumentService { get; }
        string GarritecDocumentServiceHost { get; }
    }
}
