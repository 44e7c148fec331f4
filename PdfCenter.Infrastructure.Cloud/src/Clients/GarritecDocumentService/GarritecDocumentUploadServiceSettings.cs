namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    /// <summary>
    ///     Setting values for service classes that upload documents to Garritec document service.
    /// </summary>
    public class GarritecDocumentUploadServiceSettings : IGarritecDocumentUploadServiceSettings
    {
        /// <summary>
        ///     Setting values for service classes that upload documents to Garritec document service.
        /// </summary>
        /// <param name="garritecDocumentServiceHost">
        ///     Host URL of the Garritec document service (without resource path).
        /// </param>
        /// <param name="resource">Endpoint name of the Garritec document service.</param>
        public GarritecDocumentUploadServiceSettings(string garritecDocumentServiceHost, string resource)
        {
            // The host and the resource are kept apart; the client uses the host as base URL and
            // posts to the resource path.
            Resource = resource;
            GarritecDocumentServiceHost = garritecDocumentServiceHost;
        }

        /// <summary>
        ///     Endpoint name of the Garritec document service.
        /// </summary>
        public string Resource { get; }
        
        /// <summary>
        ///     Host URL of the Garritec document service.
        /// </summary>
        public string GarritecDocumentServiceHost { get; }
    }
}
