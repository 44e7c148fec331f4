/*
 * Fake upload client: each call records the body, waits one second and returns whatever response
 * the shared ApiFakeController yields for its current state.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    using System;
    using System.Reflection;
    using System.Threading.Tasks;
    using Common.Logging;
    using DataTransferObjects;
    using RestSharp;

    internal class GarritecDocumentServiceClientFake : IGarritecDocumentServiceClient
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly ApiFakeController _apiFakeController;

        internal GarritecDocumentServiceClientFake(ApiFakeController apiFakeController)
        {
            _apiFakeController = apiFakeController;
        }

        /// <summary>
        /// Holds the body of the latest call only; each call overwrites it.
        /// </summary>
        public GarritecDocInputDto RequestDto { get; private set; }

        public async Task<RestResponse<StatusDto>> TransferDocumentAsync(string resource, GarritecDocInputDto body)
        {
            // The resource argument is not used; only the body is kept and passed on.
            RequestDto = body;

            Logger.Trace("START Fake document upload via GarritecDocumentServiceApi.");

            // A fixed one-second pause before answering, even for the simulated timeout.
            await Task.Delay(TimeSpan.FromSeconds(1));

            var response = await this._apiFakeController.TransferDocumentAsync(body);

            Logger.Trace("END Fake document upload via GarritecDocumentServiceApi.");

            return response;
        }
    }
}
