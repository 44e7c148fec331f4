/*
 * Outcomes to simulate: success, four HTTP client errors, one server error, and
 * Code0RemoteNotFound.
 */
namespace PdfCenter.Infrastructure.Cloud.Clients.GarritecDocumentService.Simulation
{
    public enum ApiFakeResults
    {
        Success,
        Http400BadRequest,
        Http401Unauthorized,
        Http403Forbidden,
        Http404NotFound,
        Http500InternalServerError,
        Code0RemoteNotFound,
    }
}
