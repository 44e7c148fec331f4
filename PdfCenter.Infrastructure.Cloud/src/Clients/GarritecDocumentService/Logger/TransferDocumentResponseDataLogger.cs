/*
 * Produces log text for the document-transfer call from the outgoing RestSharp request and its
 * StatusDto response, by overriding hooks of ResponseDataLogger. GetAuthorizationRequestParameter
 * and GetPrintableRequestBody both scan request.Parameters and stop at the first match. The
 * Authorization header value and the body's file content are each cut to their first 10 characters
 * before being returned. GarritecDocInputAsPrintable is the DTO copy that carries the cut file.
 * GetData turns the response body into text and catches any error itself, writing it to a separate
 * upload logger.
 */
using System.Linq;
using Common.Logging;
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Logger
{
    /// <summary>
    /// Copy of the upload DTO whose File holds only a label and the first 10 characters of the
    /// original file string; file must have at least 10 characters or Substring throws.
    /// </summary>
    public class GarritecDocInputAsPrintable : GarritecDocInputDto
    {
        public GarritecDocInputAsPrintable(
            string vin,
            string dealerCode,
            string documentType,
            string documentName,
            string fileType,
            string userId,
            string file,
            string odometer,
            string ecuDiogenesName) : base(vin, dealerCode, documentType, documentName, fileType, userId, $"File (stripped): {file.Substring(0, 10)}", odometer, ecuDiogenesName)
        {
        }
    }

    public class TransferDocumentResponseDataLogger : ResponseDataLogger
    {
        /// <summary>
        /// Static named logger shared by all instances, written to only from the catch in GetData.
        /// </summary>
        private static readonly ILog SpecificUploadLogger = LogManager.GetLogger("UploadLogger");

        protected override string GetAuthorizationRequestParameter(RestRequest request)
        {
            if (request == null)
            {
                return string.Empty;
            }

            // The header name match ignores case; only the first Authorization header found is
            // used.
            foreach (var param in request.Parameters)
            {
                if (param.Type == ParameterType.HttpHeader &&
                    param.Name != null &&
                    param.Name.Equals("Authorization", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // Keeps the first 10 characters, e.g. "Bearer abcdefgh" gives
                    // "Authorization=Bearer abc..."; a null value gives "Authorization=...".
                    return string.Concat(param.Name, "=", param.Value?.ToString().Substring(0, 10), "...");
                }
            }
           
            return string.Empty;
        }
        
        /// <summary>
        /// Builds a printable copy from the first request-body parameter that is a
        /// GarritecDocInputDto; it returns null when there is none.
        /// </summary>
        protected override GarritecDocInputAsPrintable GetPrintableRequestBody(RestRequest request)
        {
            if (request == null)
            {
                return null;
            }

            foreach (var param in request.Parameters)
            {
                if (param.Type == ParameterType.RequestBody && param.Value is GarritecDocInputDto innerRequest)
                {
                    // Every field is copied unchanged except File, which the printable constructor
                    // shortens.
                    return new GarritecDocInputAsPrintable(
                        innerRequest.Vin,
                        innerRequest.DealerCode,
                        innerRequest.DocumentType,
                        innerRequest.DocumentName,
                        innerRequest.FileType,
                        innerRequest.UserId,
                        innerRequest.File,
                        innerRequest.Odometer,
                        innerRequest.EcuDiogenesName);
                }
            }

            return null;
        }


        protected override string GetData(RestResponse<StatusDto> restResponse)
        {
            try
            {
                // An empty body with no deserialized data gets a fixed message; otherwise Data's
                // ToString is used, which is null when Data is null.
                if ((restResponse.ContentLength == 0) && (restResponse.Data == null))
                {
                    return "Response Content Length is zero.";
                }
                else
                {
                    return restResponse.Data?.ToString();
                }
            }
            catch (System.Exception exception)
            {
                // Any exception here, including a null restResponse, is logged and turned into a
                // message, so GetData itself does not throw.
                SpecificUploadLogger.Error("Error logging transfer document response body: ", exception);
                return "Error logging transfer document response body. " +
                    $"An error log was created. The error message is '{exception.Message}'";
            }
        }
    }
}
