/*
 * Logs a RestSharp response whose data is a StatusDto from the document service.
 */
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public interface IResponseDataLogger
    {
        void Log(RestResponse<StatusDto> restResponse);
    }
}
