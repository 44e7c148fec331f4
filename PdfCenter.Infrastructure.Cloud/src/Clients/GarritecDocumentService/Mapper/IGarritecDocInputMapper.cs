/*
 * Maps a domain file model plus a document location string into the GarritecDocInputDto body that
 * TransferDocumentAsync accepts for sending.
 */
using PdfCenter.Domain.Model;
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Enums;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper
{
    public interface IGarritecDocInputMapper
    {
        GarritecDocInputDto FromModel(BaseFileModel model, string documentLocation);
    }
}
