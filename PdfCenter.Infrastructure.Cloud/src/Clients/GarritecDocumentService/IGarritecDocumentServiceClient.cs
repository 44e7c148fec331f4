using System.Threading.Tasks;

using PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.DataTransferObjects;

using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService
{
    /// <summary>
    /// <para>Defines the contract for the garritec-docupload service.</para>
    /// </summary>
    public interface IGarritecDocumentServiceClient
    {
        /// <summary>
        /// Sends one document body to the given resource path and returns the raw response with its
        /// parsed status.
        /// </summary>
        Task<RestResponse<StatusDto>> TransferDocumentAsync(string resource, GarritecDocInputDto body);
    }
}
