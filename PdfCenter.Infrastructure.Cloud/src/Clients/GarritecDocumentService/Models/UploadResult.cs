using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using System;
using System.Net;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Mapper;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Models
{
    /// <summary>
    /// Represents the result of an upload to Garritec document service.
    /// </summary>
    public class UploadResult
    {
        /// <summary>
        /// Initializes a new instance of <see cref="UploadResult"/> class.
        /// </summary>
        /// <param name="statusDto">Parameter values of Garritec's response object</param>
        public UploadResult(StatusDto statusDto)
        {
            // This constructor always marks success; the failure constructor always marks failure.
            Success = true;
            StatusDto = statusDto;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="UploadResult"/> class.
        /// </summary>
        /// <param name="statusDto">Parameter values of Garritec's response object</param>
        /// <param name="responseStatusCode">Http response status code</param>
        /// <param name="responseErrorException">Exception that was thrown during Http request</param>
        /// <param name="responseErrorMessage">Returned error message for failed Http request</param>
        public UploadResult(StatusDto statusDto, HttpStatusCode? responseStatusCode, Exception responseErrorException, string responseErrorMessage)
        {
            Success = false;
            StatusDto = statusDto;
            ResponseStatusCode = responseStatusCode;
            ResponseErrorException = responseErrorException;
            ResponseErrorMessage = responseErrorMessage;
        }

        /// <summary>
        /// Exception that was thrown during Http request
        /// </summary>
        public Exception ResponseErrorException { get; }

        /// <summary>
        /// Returned error message for failed Http request
        /// </summary>
        public string ResponseErrorMessage { get; }
        
        /// <summary>
        /// Parameter values of Garritec's response object
        /// </summary>
        public StatusDto StatusDto { get; }

        /// <summary>
        /// Http response status code
        /// </summary>
        public HttpStatusCode? ResponseStatusCode { get; }
        
        /// <summary>
        /// Status of the upload to Garritec document service
        /// </summary>
        public bool Success { get; }

        /// <summary>
        ///     Creates the incident message which references the exact functions and codes.
        /// </summary>
        /// <returns>Incident message</returns>
        public string ToFailureMessage()
        {
            // A null status code formats as empty, giving "StatusCode: " followed by the other
            // parts.
            var failureMessage = $"StatusCode: {ResponseStatusCode}";

            if (ResponseErrorMessage != null)
            {
                failureMessage += $", Message: {ResponseErrorMessage}";
            }

            if (ResponseErrorException != null)
            {
                failureMessage += $", Exception Message: {ResponseErrorException.Message}";
            }

            // Only one level of inner exception is added; deeper causes are left out.
            if (ResponseErrorException?.InnerException != null)
            {
                failureMessage += $", InnerException Message: {ResponseErrorException.InnerException.Message}";
            }

            return failureMessage;
        }
    }
}
