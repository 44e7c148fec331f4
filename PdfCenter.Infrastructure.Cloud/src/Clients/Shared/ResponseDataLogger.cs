/*
 * Copies a response's status code, headers, URI, error message and success flags into a
 * PrintableRestResponse, asks subclasses for the content text, the Authorization value and a
 * printable body taken from the originating request, then serializes it with the shared
 * GeneralSerializerOptions and writes two Info entries to the "UploadLogger" log. Any exception
 * while building or serializing is logged as an error rather than propagated.
 */
using System;
using System.Text.Json;

using Common.Logging;

using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Logger;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public abstract class ResponseDataLogger : IResponseDataLogger
    {
        private static readonly ILog SpecificUploadLogger = LogManager.GetLogger("UploadLogger");

        /// <summary>
        /// Each hook receives restResponse.Request, so what a subclass extracts from the request
        /// decides what appears in the logged JSON.
        /// </summary>
        protected abstract string GetAuthorizationRequestParameter(RestRequest request);
        protected abstract GarritecDocInputAsPrintable GetPrintableRequestBody(RestRequest request);
        protected abstract string GetData(RestResponse<GarritecDocumentService.DataTransferObjects.StatusDto> restResponse);

        public void Log(RestResponse<PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects.StatusDto> restResponse)
        {
            try
            {
                // The hooks run while this initializer is evaluated, so an exception in any of
                // them skips both Info lines and goes to the catch.
                var printableResponse = new PrintableRestResponse
                {
                    StatusCode = restResponse.StatusCode,
                    Content = GetData(restResponse),
                    Headers = restResponse.Headers,
                    ResponseUri = restResponse.ResponseUri,
                    ErrorMessage = restResponse.ErrorMessage,
                    IsSuccessful = restResponse.IsSuccessful,
                    IsSuccessStatusCode = restResponse.IsSuccessStatusCode,
                    Authorization = GetAuthorizationRequestParameter(restResponse.Request),
                    GarritecDocInput = GetPrintableRequestBody(restResponse.Request),
                };

                string json = JsonSerializer.Serialize(printableResponse, GarritecDocumentService.GeneralSerializerOptions.Options);

                SpecificUploadLogger.Info("Response (stripped):");
                SpecificUploadLogger.Info(json);
            }
            catch (Exception e)
            {
                SpecificUploadLogger.Error(string.Format("Could not log response!"), e);
            }
        }
    }
}
