// The sign-on library of the program, written from its callers (005, 007, 012): it works through the sign-in library
// EvlelixOpenIdConnect and sends the messages the UI registers for.
using System;
using System.Reflection;
using System.Threading.Tasks;
using Common.Logging;
using EvlelixOpenIdConnect.Exceptions;
using EvlelixOpenIdConnect.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.Infrastructure.SingleSignOn.Exceptions;
using PdfCenter.Infrastructure.SingleSignOn.Messages;

namespace PdfCenter.Infrastructure.SingleSignOn
{
    public class AuthenticatedUser
    {
        public string UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public interface ILogoutService
    {
        Task SoftLogout();
    }

    public interface ILoginFromZeroService
    {
        void LoginFromZero();
    }

    public interface IAuthenticatedUserInfoClient
    {
        Task<AuthenticatedUser> GetAuthenticatedUser();
    }

    public class LogoutService : ILogoutService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IOpenIdConnectServiceFactory _factory;

        public LogoutService(IOpenIdConnectServiceFactory factory) => _factory = factory;

        public async Task SoftLogout()
        {
            try
            {
                await _factory.Instance.Logout();
            }
            catch (Exception ex)
            {
                Logger.Error("Soft logout failed.", ex);
                throw new LogoutFailedException(ex.Message);
            }
        }
    }

    public class LoginFromZeroService : ILoginFromZeroService
    {
        private readonly IOpenIdConnectServiceFactory _factory;
        private readonly IAuthenticatedUserInfoClient _userInfoClient;

        public LoginFromZeroService(IOpenIdConnectServiceFactory factory, IAuthenticatedUserInfoClient userInfoClient)
        {
            _factory = factory;
            _userInfoClient = userInfoClient;
        }

        public void LoginFromZero()
        {
            Messenger.Default.Send(new AuthenticationInProgressMessage());
            try
            {
                _factory.Instance.Login().GetAwaiter().GetResult();
                var user = _userInfoClient.GetAuthenticatedUser().GetAwaiter().GetResult();
                Messenger.Default.Send(new OnAuthenticatedMessage(user));
            }
            catch (Exception ex)
            {
                Messenger.Default.Send(new SignInExceptionMessage(ex));
                throw new LoginFromZeroServiceException(ex.Message, ex);
            }
        }
    }

    public class AuthenticatedUserInfoClient : IAuthenticatedUserInfoClient
    {
        private readonly IOpenIdConnectServiceFactory _factory;

        public AuthenticatedUserInfoClient(IOpenIdConnectServiceFactory factory) => _factory = factory;

        public async Task<AuthenticatedUser> GetAuthenticatedUser()
        {
            var claims = await _factory.Instance.GetUserInfo();
            claims.TryGetValue("given_name", out var firstName);
            claims.TryGetValue("family_name", out var lastName);
            return new AuthenticatedUser { UserId = claims["sub"], FirstName = firstName, LastName = lastName };
        }
    }
}

namespace PdfCenter.Infrastructure.SingleSignOn.Exceptions
{
    public class LoginFromZeroServiceException : Exception
    {
        public LoginFromZeroServiceException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace PdfCenter.Infrastructure.SingleSignOn.Messages
{
    public class OnAuthenticatedMessage
    {
        public OnAuthenticatedMessage(AuthenticatedUser authenticatedUser) => AuthenticatedUser = authenticatedUser;
        public AuthenticatedUser AuthenticatedUser { get; }
    }

    public class AuthenticationInProgressMessage
    {
    }

    public class SignInExceptionMessage
    {
        public SignInExceptionMessage(Exception exception) => Exception = exception;
        public Exception Exception { get; }
    }
}
