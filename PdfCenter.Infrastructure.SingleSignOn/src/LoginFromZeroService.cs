/*
 * Surrounds a blocking sign-in with messages on the MVVM Light default messenger. An in-progress
 * message goes out first, then either an authenticated message carrying the user or an exception
 * message. The login and the user info request run one after the other inside Task.Run, and the
 * caller waits for both. A failure is both sent as a message and rethrown, wrapped in
 * LoginFromZeroServiceException.
 */
using System;
using System.Threading.Tasks;
using EvlelixOpenIdConnect.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.Infrastructure.SingleSignOn.Exceptions;
using PdfCenter.Infrastructure.SingleSignOn.Messages;

namespace PdfCenter.Infrastructure.SingleSignOn
{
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
                // Called on the UI thread: the sign-in runs on the thread pool, so no continuation waits for the blocked caller.
                var user = Task.Run(async () =>
                {
                    await _factory.Instance.Login().ConfigureAwait(false);
                    return await _userInfoClient.GetAuthenticatedUser().ConfigureAwait(false);
                }).GetAwaiter().GetResult();
                Messenger.Default.Send(new OnAuthenticatedMessage(user));
            }
            catch (Exception ex)
            {
                // GetAwaiter().GetResult() rethrows the failing exception itself rather than an
                // AggregateException, so subscribers and the wrapper both see the real error.
                Messenger.Default.Send(new SignInExceptionMessage(ex));
                throw new LoginFromZeroServiceException(ex.Message, ex);
            }
        }
    }
}
