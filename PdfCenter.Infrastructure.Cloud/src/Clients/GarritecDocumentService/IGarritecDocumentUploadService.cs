/*
 * Takes a domain file model and a document location string and asynchronously yields an
 * UploadResult for that one file.
 */
using System.Threading.Tasks;

using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Models;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    public interface IGarritecDocumentUploadService
    {
        Task<UploadResult> UploadDocument(BaseFileModel document, string documentLocation);
    }
}
