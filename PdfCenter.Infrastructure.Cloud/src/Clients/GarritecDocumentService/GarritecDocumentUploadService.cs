/*
 * Maps a document to a request body once, then posts it to the configured host under a Polly
 * policy that builds a new authenticated REST client for each attempt. A 401 or 403 response
 * triggers one token refresh and one repeat of the whole attempt. If the refresh fails,
 * TokenRefreshException leaves the method and no second post is made. Any other final response,
 * including a second 401 or 403, is passed to the response mapper to become an UploadResult.
 */
using EvlelixOpenIdConnect.Exceptions;
using EvlelixOpenIdConnect.Interfaces;
using Common.Logging;
using PdfCenter.Domain.Model;
using PdfCenter.Domain.Network;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Exceptions;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Models;
using PdfCenter.Infrastructure.PortableDocuments;
using PdfCenter.Infrastructure.SingleSignOn;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Polly;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    /// <summary>
    /// Represents a service for uploading documents to Garritec document service.
    /// </summary>
    public class GarritecDocumentUploadService : IGarritecDocumentUploadService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly INetworkApiWrapper _networkInformationService;
        private readonly IOpenIdConnectService _openIdConnectService;
        private readonly IResponseMapper _responseMapper;
        private readonly IGarritecDocumentUploadServiceSettings _settings;
        private readonly IGarritecDocInputMapper _garritecDocInputMapper;
        private readonly IGarritecDocumentServiceClientFactory _garritecDocumentServiceClientFactory;
       
        /// <summary>
        /// Initializes a new instance of the class <see cref="GarritecDocumentUploadService"/>.
        /// </summary>
        public GarritecDocumentUploadService(IOpenIdConnectServiceFactory openIdConnectServiceFactory,
            INetworkApiWrapper networkInformationService,
            IGarritecDocumentServiceClientFactory garritecDocumentServiceClientFactory,
            IGarritecDocInputMapper garritecDocInputMapper,
            IResponseMapper responseMapper,
            IGarritecDocumentUploadServiceSettings settings,
            IDocumentCombineService documentCombineService)
        {
            _garritecDocumentServiceClientFactory = garritecDocumentServiceClientFactory;
            _garritecDocInputMapper = garritecDocInputMapper;
            _responseMapper = responseMapper;
            _settings = settings;

            // Fails at construction when the factory has no instance yet, so later uploads never
            // meet a null service.
            _openIdConnectService = openIdConnectServiceFactory.Instance ?? 
                                    throw new ArgumentException("Instance property of IOpenIdConnectServiceFactory is null. The factory must be initialized by the application.");
            
            _networkInformationService = networkInformationService;
        }

        /// <summary>
        /// Uploads a document to Garritec document service.
        /// </summary>
        /// <param name="document">Document to upload.</param>
        /// <param name="documentLocation">PDF location</param>
        /// <returns>Upload result of Garritec document service.</returns>
        /// <exception cref="GarritecDocInputException">Thrown when an invalid parameter value of document is passed.</exception>
        public async Task<UploadResult> UploadDocument(BaseFileModel document, string documentLocation)
        {
            // The mapping runs once before the retry policy, so a GarritecDocInputException is never
            // retried and the same body is sent on both attempts.
            var dto = _garritecDocInputMapper.FromModel(document, documentLocation);

            // Only these two statuses cause a retry; any other failure, such as a 500 or status 0,
            // is mapped at once.
            var httpRetryCodes = new List<HttpStatusCode>
            {
                HttpStatusCode.Unauthorized,
                HttpStatusCode.Forbidden
            };
            // RetryAsync(1) allows at most two posts, the first and one retry; if both get 401,
            // the second response is returned.
            var httpResult = await Policy
                .HandleResult<RestSharp.RestResponse<Clients.GarritecDocumentService.DataTransferObjects.StatusDto>>(httpResult =>
                {
                    return httpRetryCodes.Contains(httpResult.StatusCode);
                })
                .RetryAsync(1, async (result, retryCount, context) =>
                {
                    // Runs in onRetry, between the first and second attempt, so the repeated post
                    // starts after the refresh has finished.
                    var refreshTokenResult = await _openIdConnectService.RefreshTokens();

                    if (refreshTokenResult != EvlelixOpenIdConnect.Enums.RefreshTokenResult.Success)
                    {
                        // An exception thrown in onRetry propagates out of ExecuteAsync, so
                        // UploadQueue sees TokenRefreshException rather than a response.
                        throw new TokenRefreshException(refreshTokenResult);
                    }
                })
                .ExecuteAsync(async () =>
                {
                    var basePath = _settings.GarritecDocumentServiceHost;

                    // Fetched inside the delegate, so the second attempt asks the OpenID Connect
                    // service for a client again after the refresh.
                    var client = await _openIdConnectService.GetAuthenticatedRestClient();
                    // The proxy is looked up for the host URL; the factory then builds a new
                    // client from this client's options with that proxy and the host as its base
                    // URL.
                    var apiClient =
                        _garritecDocumentServiceClientFactory.Create(client, basePath, _networkInformationService.GetWebProxy(basePath));

                    // Both attempts post to the same resource with the same dto.
                    return await apiClient.TransferDocumentAsync(_settings.Resource, dto);
                });

            return _responseMapper.FromRestResponse(httpResult);
        }
    }
}
