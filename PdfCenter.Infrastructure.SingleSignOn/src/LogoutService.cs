/*
 * Awaits the OpenID Connect logout; if it fails, the error is logged and then thrown again as
 * LogoutFailedException. Only the message is passed on, so the original exception and its stack
 * trace appear only in the log entry.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Common.Logging;
using EvlelixOpenIdConnect.Exceptions;
using EvlelixOpenIdConnect.Interfaces;

namespace PdfCenter.Infrastructure.SingleSignOn
{
    public class LogoutService : ILogoutService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IOpenIdConnectServiceFactory _factory;

        public LogoutService(IOpenIdConnectServiceFactory factory) => _factory = factory;

        public async Task SoftLogout()
        {
            try
            {
                await _factory.Instance.Logout().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Error("Soft logout failed.", ex);
                throw new LogoutFailedException(ex.Message);
            }
        }
    }
}
