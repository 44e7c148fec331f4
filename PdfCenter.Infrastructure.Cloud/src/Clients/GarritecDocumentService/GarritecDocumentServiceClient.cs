using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Logger;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    /// <summary>
    ///     Garritec document service client class.
    /// </summary>
    internal class GarritecDocumentServiceClient : IGarritecDocumentServiceClient, IDisposable
    {
        private readonly RestClient _client;
        private readonly TransferDocumentRequestDataLogger _requestDataLogger;
        private readonly TransferDocumentResponseDataLogger _responseDataLogger;

        /// <summary>
        ///     Garritec document service client for download and upload of documents.
        /// </summary>
        /// <param name="client">HTTP client of Garritec document service client.</param>
        /// <param name="basePath">URL of Garritec document service client.</param>
        /// <param name="proxy">Web proxy used for the requests.</param>
        internal GarritecDocumentServiceClient(RestClient client, string basePath, IWebProxy proxy)
        {
            // A RestClient reads the proxy from its options only when it is built, so the options of
            // the client passed in get the proxy and base URL and a new client is built from them,
            // with the passed client's authenticator and default parameters.
            client.Options.Proxy = proxy;
            // Throws UriFormatException if basePath is not an absolute URI.
            client.Options.BaseUrl = new Uri(basePath);
            _client = new RestClient(client.Options) { Authenticator = client.Authenticator };
            _client.DefaultParameters.AddParameters(client.DefaultParameters);
            _requestDataLogger = new TransferDocumentRequestDataLogger();
            _responseDataLogger = new TransferDocumentResponseDataLogger();
        }

        /// <summary>
        ///     Transfers a document to Garritec document service.
        /// </summary>
        /// <param name="resource">Endpoint name of Garritec document service.</param>
        /// <param name="body">Request body with document parameter values.</param>
        /// <returns>Http result response object.</returns>
        public async Task<RestResponse<StatusDto>> TransferDocumentAsync(string resource, GarritecDocInputDto body)
        {
            // set up request
            var request = new RestRequest(resource)
            {
                Method = Method.Post
            };

            request.AddJsonBody(body);
            // The request is logged before sending, and the response is logged afterwards whatever
            // its status.
            _requestDataLogger.Log(_client, request);

            // call the endpoint
            var response = await _client.ExecutePostAsync<StatusDto>(request);

            _responseDataLogger.Log(response);
            return response;
        }

        public void Dispose()
        {
            // Disposes the RestClient built in the constructor from the options of the one passed in.
            _client.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
