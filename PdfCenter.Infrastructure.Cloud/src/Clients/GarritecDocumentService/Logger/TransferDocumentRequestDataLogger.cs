/*
 * Formats the request body for logging: a GarritecDocInputDto body becomes a labelled string from
 * its ToPrintableString, and any other or null body value gives an empty string.
 */
using PdfCenter.Infrastructure.Cloud.Clients.Shared;
using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;
using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Logger
{
    public class TransferDocumentRequestDataLogger : RequestDataLogger
    {
        protected override string LogBody(Parameter body)
        {
            var dto = body.Value as GarritecDocInputDto;
            if (dto != null)
            {
                return $"Payload (for logging): {dto.ToPrintableString()}";
            }

            return string.Empty;
        }
    }
}
