/*
 * Wraps the diagnosis platform's network client so the rest of the application gets a small
 * interface with predictable failure behaviour. The client is created once in the constructor and
 * used by every later call. IsSystemOnline reports any failure as offline. GetProxy logs failures
 * and rethrows them as NetworkApiException. GetWebProxy builds on GetProxy and falls back to an
 * empty WebProxy when the lookup fails or the answer is unusable. The query paths pass errors to
 * LogDetailedExceptionMessage, which picks a log text by exception type.
 */
using System;
using Common.Logging;
using Evlelix.DiagnosisPlatform.Exceptions;
using Evlelix.DiagnosisPlatform.Proxy;
using PdfCenter.Domain.Exceptions;
using PdfCenter.Domain.Network;
using System.Net;
using System.Reflection;

namespace PdfCenter.Infrastructure.Network
{
    public class NetworkApiWrapper : INetworkApiWrapper
    {
        /// <summary>
        /// GetCurrentMethod runs inside the static initializer here, so DeclaringType resolves to
        /// this class and the logger is named after it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Set only by the constructor; if creating the client fails the constructor throws, so a
        /// constructed wrapper always holds a client.
        /// </summary>
        private readonly Evlelix.DiagnosisPlatform.Network _networkApi;

        public NetworkApiWrapper()
        {
            try
            {
                _networkApi = new Evlelix.DiagnosisPlatform.Network();
                Logger.Info("Initialized Network API successfully.");
            }
            catch (NetworkSettingsException ex)
            {
                // Only settings failures are logged as fatal and wrapped in NetworkApiException;
                // any other exception from creating the client propagates unchanged.
                Logger.Fatal("Failed initializing Network API.", ex);
                throw new NetworkApiException("Could not initialize NetworkApiWrapper class due to an internal error.", ex);
            }
        }

        public bool IsSystemOnline
        {
            get
            {
                try
                {
                    // Any exception from the indicator call is logged by type and reported as
                    // offline, so callers see false instead of an exception.
                    var isOnline = _networkApi.GetNetworkConnectivityStatusIndicator();
                    Logger.Debug(string.Format("Network API '{0}' returned '{1}'", "GetNetworkConnectivityStatusIndicator", isOnline));
                    return isOnline;
                }
                catch (Exception ex)
                {
                    // Null is passed because this call has no argument, which leaves the parameter
                    // part of the log message empty.
                    LogDetailedExceptionMessage(ex, "GetNetworkConnectivityStatusIndicator", null);
                    return false;
                }
            }
        }

        public Proxy GetProxy(string url)
        {
            try
            {
                Proxy proxy = _networkApi.GetProxy(url);
                Logger.Debug(string.Format("Network API '{0}' returned '{1}'", "GetProxy", proxy));
                // A null answer from the platform becomes an empty Proxy, so a normal return is
                // never null; otherwise the four fields are copied into a fresh instance.
                var result = (proxy == null) ? new Proxy() : new Proxy
                {
                    Address = proxy.Address,
                    Password = proxy.Password,
                    Port = proxy.Port,
                    UserName = proxy.UserName
                };
                Logger.Debug(string.Format("Received proxy for url '{0}':{1}'{2}'", url, Environment.NewLine, result));
                return result;
            }
            catch (Exception ex)
            {
                LogDetailedExceptionMessage(ex, "GetProxy", url);
                // Every failure, whatever its type, is rethrown as NetworkApiException after
                // logging, and that is the exception type GetWebProxy catches.
                throw new NetworkApiException("Error while getting proxy configuration from DPAPI.", ex);
            }

        }
        public IWebProxy GetWebProxy(string url)
        {
            Proxy proxy;
            try
            {
                proxy = GetProxy(url);
            }
            catch (NetworkApiException)
            {
                // A failed lookup is handled like an unusable answer, so the caller still receives
                // a proxy object.
                proxy = null;
            }
            // No address or a negative port leads to an empty WebProxy; port 0 passes this check.
            // Example: Address empty with Port 8080 returns new WebProxy().
            if (proxy == null || string.IsNullOrEmpty(proxy.Address) || proxy.Port < 0)
            {
                return new WebProxy();
            }
            try
            {
                // This constructor builds a URI from address and port and throws
                // UriFormatException when the address cannot form one, which is handled below.
                return new WebProxy(proxy.Address, proxy.Port)
                {
                    Credentials = new NetworkCredential(proxy.UserName, proxy.Password)
                };
            }
            catch (UriFormatException ex)
            {
                Logger.Error(string.Format("Network API Wrapper threw an exception during creating a WebProxy with '{0}:{1}'.", proxy.Address, proxy.Port), ex);
                return new WebProxy();
            }
        }

        /// <summary>
        /// Logs one Error line naming the API call, the optional parameter and a reason taken from
        /// the exception type, plus the stack trace at Trace level. Cases are tested top to bottom
        /// and the first type match wins, so moving a more general type above a more specific one
        /// would hide the specific one.
        /// </summary>
        private void LogDetailedExceptionMessage(Exception exception, string callerName, string parameter)
        {
            // Empty when no parameter is given, as for IsSystemOnline.
            var parameterMessage = string.IsNullOrEmpty(parameter) ? string.Empty : "with parameter '" + parameter + "'";
            switch (exception)
            {
                case NullReferenceException ex:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred, because the instance is not set.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + ex.StackTrace);
                    break;
                case NetworkConnectivityException connectivityException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred, because a network connectivity issue exists.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + connectivityException.StackTrace);
                    break;
                case NetworkNotSupportedException notSupportedException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred, because a method was called that is not support on the current machine.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + notSupportedException.StackTrace);
                    break;
                case NetworkWlanApiException wlanApiException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during using the WlanApi.dll.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + wlanApiException.StackTrace);
                    break;
                case NetworkApplicationServerException serverException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during an interaction with an application server.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + serverException.StackTrace);
                    break;
                case NetworkSettingsException settingsException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during writing or reading the settings file.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + settingsException.StackTrace);
                    break;
                case NetworkRegistryException registryException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during reading the Windows Registry.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + registryException.StackTrace);
                    break;
                case NetworkSetupApiException setupApiException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during using the SetupApi.dll.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + setupApiException.StackTrace);
                    break;
                case NetworkProxyConfigException configException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred during reading or writing the proxy settings.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + configException.StackTrace);
                    break;
                case NetworkPlatformException platformException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred, because a method was called on the wrong platform.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + platformException.StackTrace);
                    break;
                // Reached only when none of the more specific cases above matched.
                case NetworkCoreException coreException:
                    Logger.Error("In Network API '" + callerName + "' " + parameterMessage + " an error occurred.");
                    Logger.Trace("StackTrace:" + Environment.NewLine + coreException.StackTrace);
                    break;
                default:
                    // Unrecognised types pass the exception object itself to Error instead of
                    // writing only the stack trace at Trace level.
                    Logger.Error("Network API '" + callerName + "' " + parameterMessage + " threw an exception.", exception);
                    break;
            }
        }
    }
}
