using RestSharp;
using System.Net;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    /// <summary>
    ///     Garritec document service client factory class. Not for simulation, just proxy support chained.
    /// </summary>
    public class GarritecDocumentServiceClientFactory : IGarritecDocumentServiceClientFactory
    {
        /// <summary>
        ///     Creates a Garritec document service client object.
        /// </summary>
        /// <returns>Garritec document service client object.</returns>
        public IGarritecDocumentServiceClient Create(RestClient client, string basePath, IWebProxy proxy)
            => new GarritecDocumentServiceClient(client, basePath, proxy);
    }
}
