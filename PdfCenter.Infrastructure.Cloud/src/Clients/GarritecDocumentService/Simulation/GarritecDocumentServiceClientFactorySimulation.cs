/*
 * Simulation factory that ignores the given RestClient, base path and proxy and returns a new fake
 * client bound to its ApiFakeController, so each client answers according to that controller's
 * current setting.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using RestSharp;

    public class GarritecDocumentServiceClientFactorySimulation : IGarritecDocumentServiceClientFactory
    {
        private readonly ApiFakeController _apiFakeController;

        public GarritecDocumentServiceClientFactorySimulation(ApiFakeController apiFakeController)
        {
            _apiFakeController = apiFakeController;
        }

        public IGarritecDocumentServiceClient Create(RestClient client, string basePath, IWebProxy proxy)
        {
            return new GarritecDocumentServiceClientFake(_apiFakeController);
        }
    }
}
