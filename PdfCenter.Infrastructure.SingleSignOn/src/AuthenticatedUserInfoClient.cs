/*
 * Fetches the user info claims from the current OpenID Connect service instance and maps them to
 * an AuthenticatedUser. The subject claim "sub" is read with the indexer, so it is required, while
 * the name claims are optional: TryGetValue leaves a missing name null.
 */
using System.Threading.Tasks;
using EvlelixOpenIdConnect.Interfaces;

namespace PdfCenter.Infrastructure.SingleSignOn
{
    public class AuthenticatedUserInfoClient : IAuthenticatedUserInfoClient
    {
        private readonly IOpenIdConnectServiceFactory _factory;

        public AuthenticatedUserInfoClient(IOpenIdConnectServiceFactory factory) => _factory = factory;

        public async Task<AuthenticatedUser> GetAuthenticatedUser()
        {
            var claims = await _factory.Instance.GetUserInfo().ConfigureAwait(false);
            claims.TryGetValue("given_name", out var firstName);
            claims.TryGetValue("family_name", out var lastName);
            return new AuthenticatedUser { UserId = claims["sub"], FirstName = firstName, LastName = lastName };
        }
    }
}
