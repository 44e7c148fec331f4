/*
 * Returns the signed-in user built from the provider's user info.
 */
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.SingleSignOn
{
    public interface IAuthenticatedUserInfoClient
    {
        Task<AuthenticatedUser> GetAuthenticatedUser();
    }
}
