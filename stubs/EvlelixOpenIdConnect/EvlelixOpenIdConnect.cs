// Stand-in for the EvlelixOpenIdConnect sign-in library (OpenID Connect client of the sign-in service, which can't be had).
// Signed in or not by the settings EVLELIX_OIDC_SIGNED_IN (default true), the token EVLELIX_OIDC_TOKEN and the user EVLELIX_OIDC_USER ("id;first;last").
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvlelixOpenIdConnect.Enums;
using EvlelixOpenIdConnect.Exceptions;
using EvlelixOpenIdConnect.Interfaces;
using RestSharp;

namespace EvlelixOpenIdConnect.Enums
{
    public enum RefreshTokenResult { Success, NotAuthenticated }
}

namespace EvlelixOpenIdConnect.Exceptions
{
    public class TokenRefreshException : Exception
    {
        public TokenRefreshException(RefreshTokenResult result) : base($"Token refresh failed: {result}") { }
    }

    public class LogoutFailedException : Exception
    {
        public LogoutFailedException(string message) : base(message) { }
    }
}

namespace EvlelixOpenIdConnect.Interfaces
{
    public interface IOpenIdConnectServiceFactory
    {
        IOpenIdConnectService Instance { get; }
    }

    public interface IOpenIdConnectService
    {
        Task<RefreshTokenResult> RefreshTokens();
        Task<RestClient> GetAuthenticatedRestClient();
        Task Login();
        Task Logout();
        Task<IDictionary<string, string>> GetUserInfo();
    }
}

namespace EvlelixOpenIdConnect
{
    public class OpenIdConnectServiceFactory : IOpenIdConnectServiceFactory
    {
        public OpenIdConnectServiceFactory(IOpenIdConnectService instance = null) => Instance = instance ?? new OpenIdConnectService();
        public IOpenIdConnectService Instance { get; }
    }

    public class OpenIdConnectService : IOpenIdConnectService
    {
        private readonly string _issuedToken;
        private readonly string[] _user;
        private string _accessToken;

        public OpenIdConnectService()
            : this(Setting("EVLELIX_OIDC_TOKEN", "stand-in-token"), Setting("EVLELIX_OIDC_SIGNED_IN", "true") != "false", Setting("EVLELIX_OIDC_USER", "R0000;;"))
        {
        }

        public OpenIdConnectService(string token, bool signedIn, string user)
        {
            _issuedToken = token;
            _user = (user + ";;").Split(';');
            _accessToken = signedIn ? token : null;
        }

        private bool IsAuthenticated => _accessToken != null;

        public Task<RefreshTokenResult> RefreshTokens() =>
            Task.FromResult(IsAuthenticated ? RefreshTokenResult.Success : RefreshTokenResult.NotAuthenticated);

        public Task<RestClient> GetAuthenticatedRestClient()
        {
            var client = new RestClient(new RestClientOptions());
            if (_accessToken != null)
            {
                client.AddDefaultHeader("Authorization", "Bearer " + _accessToken);
            }
            return Task.FromResult(client);
        }

        public Task Login()
        {
            _accessToken = _issuedToken;
            return Task.CompletedTask;
        }

        public Task Logout()
        {
            _accessToken = null;
            return Task.CompletedTask;
        }

        public Task<IDictionary<string, string>> GetUserInfo()
        {
            if (!IsAuthenticated)
            {
                throw new TokenRefreshException(RefreshTokenResult.NotAuthenticated);
            }
            IDictionary<string, string> claims = new Dictionary<string, string> { ["sub"] = _user[0], ["given_name"] = _user[1], ["family_name"] = _user[2] };
            return Task.FromResult(claims);
        }

        private static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;
    }
}
