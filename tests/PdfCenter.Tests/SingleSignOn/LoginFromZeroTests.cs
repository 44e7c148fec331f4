/*
 * Checks that LoginFromZero finishes and publishes the signed-in user when it runs on a thread
 * whose synchronization context never runs posted work, while the sign-in service answers only
 * after delays. The test thread waits on the login thread with a timeout and receives the user
 * through the default messenger.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvlelixOpenIdConnect;
using EvlelixOpenIdConnect.Enums;
using EvlelixOpenIdConnect.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using PdfCenter.Infrastructure.SingleSignOn;
using PdfCenter.Infrastructure.SingleSignOn.Messages;
using RestSharp;
using Xunit;

namespace PdfCenter.Tests.SingleSignOn
{
    public class LoginFromZeroTests
    {
        // The UI thread while it waits in LoginFromZero (FrameWindowViewModel.OnLoginWithBrowser): nothing posted to it runs.
        private sealed class BlockedUiContext : SynchronizationContext
        {
            /// <summary>
            /// Dropping every posted callback means any await inside LoginFromZero that resumes on
            /// the captured context would never continue, so the thread would never end.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { }
        }

        // A browser login: the sign-in library's replies come later, from its own awaits.
        private sealed class BrowserSignIn : IOpenIdConnectService
        {
            public async Task Login() => await Task.Delay(100);

            public async Task<IDictionary<string, string>> GetUserInfo()
            {
                await Task.Delay(100);
                // The test expects sub to become UserId and family_name to become LastName.
                return new Dictionary<string, string> { ["sub"] = "R4711", ["given_name"] = "Ada", ["family_name"] = "Lovelace" };
            }

            /// <summary>
            /// The refresh, authenticated client and logout members throw NotSupportedException, so
            /// only Login and GetUserInfo can be used without an exception.
            /// </summary>
            public Task<RefreshTokenResult> RefreshTokens() => throw new NotSupportedException();
            public Task<RestClient> GetAuthenticatedRestClient() => throw new NotSupportedException();
            public Task Logout() => throw new NotSupportedException();
        }

        [Fact]
        public void LoginOnTheUiThreadWithADelayedReplySendsTheUser()
        {
            var signIn = new OpenIdConnectServiceFactory(new BrowserSignIn());
            var service = new LoginFromZeroService(signIn, new AuthenticatedUserInfoClient(signIn));
            AuthenticatedUser user = null;
            Messenger.Default.Register<OnAuthenticatedMessage>(this, message => user = message.AuthenticatedUser);
            var ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new BlockedUiContext());
                service.LoginFromZero();
            }) { IsBackground = true };

            ui.Start();

            // Join returns false after ten seconds if the login is still blocked, which fails the
            // test.
            Assert.True(ui.Join(10000), "LoginFromZero did not return");
            Assert.Equal(("R4711", "Lovelace"), (user?.UserId, user?.LastName));
            Messenger.Default.Unregister(this);
        }
    }
}
