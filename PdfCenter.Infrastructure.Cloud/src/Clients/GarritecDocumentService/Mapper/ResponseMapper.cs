/*
 * Turns a typed RestSharp response into an UploadResult: a success status keeps only the data,
 * while any other status also carries the status code, transport exception and error message.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper
{
    using DataTransferObjects;
    using Models;
    using RestSharp;

    public class ResponseMapper : IResponseMapper
    {
        public UploadResult FromRestResponse(RestResponse<StatusDto> response)
        {
            if (response.IsSuccessStatusCode == false)
            {
                return new UploadResult(response.Data, response.StatusCode, response.ErrorException, response.ErrorMessage);
            }

            return new UploadResult(response.Data);
        }
    }
}
