/*
 * Turns the typed RestSharp response of a transfer, whose data is a StatusDto, into the
 * UploadResult model used by callers.
 */
using System.Text.Json;

using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Models;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper
{
    public interface IResponseMapper
    {
        UploadResult FromRestResponse(RestResponse<StatusDto> response);
    }
}
