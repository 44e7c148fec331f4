/*
 * Logs a RestSharp request along with the client it belongs to.
 */
using RestSharp;

namespace PdfCenter.Infrastructure.Cloud.Clients.Shared
{
    public interface IRequestDataLogger
    {
        void Log(RestClient restClient, RestRequest restRequest);
    }
}
