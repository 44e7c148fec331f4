/*
 * Builds a document service client from a RestSharp client, base path and proxy.
 */
using System.Net;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    public interface IGarritecDocumentServiceClientFactory
    {
        IGarritecDocumentServiceClient Create(RestClient client, string basePath, IWebProxy proxy);
    }
}
