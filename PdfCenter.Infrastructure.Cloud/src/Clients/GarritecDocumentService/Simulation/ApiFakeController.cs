/*
 * Produces canned RestSharp responses for simulated document uploads, chosen by the mutable
 * ApiFakeResult. Instances are shared with the simulation client factory, fake clients and
 * SimulationControllerService, so a state set on one is seen by the next TransferDocumentAsync
 * call on any of them. Each response property builds a new response and StatusDto on every read,
 * so no two calls share a response object. Only the success response sets IsSuccessStatusCode, so
 * every other case is treated as a failure by ResponseMapper.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Threading.Tasks;
    using DataTransferObjects;
    using RestSharp;

    public class ApiFakeController
    {
        public ApiFakeController()
        {
            // The default is an unauthorized answer, so uploads fail until the state is switched
            // to Success.
            ApiFakeResult = ApiFakeResults.Http401Unauthorized;
        }

        public ApiFakeResults ApiFakeResult { get; set; }

        private RestResponse<StatusDto> BadRequestResponse
        {
            get
            {
                StatusDto rb = new StatusDto("400", "Backend versteht Aufruf nicht");

                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.BadRequest,
                    ResponseStatus = ResponseStatus.Error,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> ForbiddenResponse
        {
            get
            {
                StatusDto rb = new StatusDto("403", "Fehlende Authentifizerung/Autorisierung");

                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.Forbidden,
                    ResponseStatus = ResponseStatus.Error,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> InternalServerErrorResponse
        {
            get
            {
                StatusDto rb = new StatusDto("500", "Interner Serverfehler");

                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ResponseStatus = ResponseStatus.Error,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> NotFoundResponse
        {
            get
            {
                StatusDto rb = new StatusDto("404", "API Endpoint (URL) nicht gefunden");

                // Unlike the other HTTP error responses, this one reports
                // ResponseStatus.Completed.
                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.NotFound,
                    ResponseStatus = ResponseStatus.Completed,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> SuccessResponse
        {
            get
            {
                StatusDto rb = new StatusDto("0", "Your request is successfully processed.");

                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.OK,
                    ResponseStatus = ResponseStatus.Completed,
                    IsSuccessStatusCode = true,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> UnauthorizedResponse
        {
            get
            {
                StatusDto rb = new StatusDto("401", "Fehlende Authentifizerung/Autorisierung");

                // ResponseStatus is left at its default here, unlike the other error responses.
                return new RestResponse<StatusDto>
                {
                    StatusCode = HttpStatusCode.Unauthorized,
                    Data = rb,
                };
            }
        }

        private RestResponse<StatusDto> TimeoutResponse
        {
            get
            {
                // Stands for a request that never got an HTTP answer: status code 0, no data and
                // only an exception plus error message, which ResponseMapper passes into
                // UploadResult.
                return new RestResponse<StatusDto>
                {
                    ErrorException = new Exception("Fehler beim Sender der Anforderung.", new Exception("Der Remotename konnte nicht aufgelöst werden: 'docs-backend.example'")),
                    ErrorMessage = "Timeout - Backend nicht erreichbar",
                    StatusCode = 0,
                    Data = null,
                };
            }
        }

        /// <summary>
        /// The body is ignored; the result depends only on ApiFakeResult at the moment of the call.
        /// </summary>
        public Task<RestResponse<StatusDto>> TransferDocumentAsync(GarritecDocInputDto body)
        {
            return ApiFakeResult switch
            {
                ApiFakeResults.Success => Task.FromResult(SuccessResponse),
                ApiFakeResults.Code0RemoteNotFound => Task.FromResult(TimeoutResponse),
                ApiFakeResults.Http400BadRequest => Task.FromResult(BadRequestResponse),
                ApiFakeResults.Http401Unauthorized => Task.FromResult(UnauthorizedResponse),
                ApiFakeResults.Http403Forbidden => Task.FromResult(ForbiddenResponse),
                ApiFakeResults.Http404NotFound => Task.FromResult(NotFoundResponse),
                ApiFakeResults.Http500InternalServerError => Task.FromResult(InternalServerErrorResponse),
                _ => throw new NotSupportedException(),
            };
        }
    }
}
