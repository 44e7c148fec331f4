/*
 * Exposes two read-only strings: the document service host and the resource.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    public interface IGarritecDocumentUploadServiceSettings
    {
        string GarritecDocumentServiceHost { get; }
        string Resource { get; }
    }
}
