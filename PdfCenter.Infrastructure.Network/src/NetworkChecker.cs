/*
 * Decides whether the system is online by racing the network API wrapper's connectivity indicator
 * against a fixed timeout. The same timeout bounds a web request to the configured document
 * service host, which is routed through the wrapper's GetWebProxy.
 */
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using PdfCenter.Domain.Network;

namespace PdfCenter.Infrastructure.Network
{
    public class NetworkChecker : INetworkChecker
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly INetworkApiWrapper _networkApiWrapper;
        private readonly INetworkCheckerSettings _networkCheckerSettings;
        /// <summary>
        /// Ten-second limit shared by the connectivity race and the web request timeout.
        /// </summary>
        private static readonly int TimeoutInternetMilliseconds = 10000;

        public NetworkChecker(INetworkApiWrapper networkApiWrapper, INetworkCheckerSettings networkCheckerSettings)
        {
            _networkApiWrapper = networkApiWrapper;
            _networkCheckerSettings = networkCheckerSettings;
        }

        public async Task<bool> PerformServerReachabilityTest()
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var taskInternetOnlineCheck = Task.Run(() =>
            {
                var isOnline = _networkApiWrapper.IsSystemOnline;
                Logger.Info("The internet connection test via DP API resulted: The system is " + (isOnline ? "online" : "offline") + ".");
                return isOnline;
            }, cancellationTokenSource.Token);
            // When the connectivity check takes longer than the limit, this delay finishes first
            // and its false becomes the result.
            var taskTimeoutCheck = Task.Run(async () => { await Task.Delay(TimeoutInternetMilliseconds).ConfigureAwait(false); return false; }, cancellationTokenSource.Token);
            var finishedTask = await Task.WhenAny(taskInternetOnlineCheck, taskTimeoutCheck);
            // Cancelling only keeps tasks from starting; neither delegate checks the token, so a
            // slow connectivity check keeps running after the timeout wins.
            cancellationTokenSource.Cancel();
            Logger.Info(string.Format("Checked internet connection. Result: {0}", finishedTask.Result));
            // finishedTask has already completed, so reading Result does not block.
            return finishedTask.Result;
        }

        private HttpWebRequest GetApiServerWebRequest()
        {
            // Targets the configured host, uses the shared timeout and takes the proxy that the
            // wrapper reports for the request URI.
            HttpWebRequest httpWebRequest = WebRequest.CreateHttp(_networkCheckerSettings.GarritecDocumentServiceHost);
            httpWebRequest.Timeout = TimeoutInternetMilliseconds;
            httpWebRequest.Proxy = _networkApiWrapper.GetWebProxy(httpWebRequest.RequestUri.AbsoluteUri);
            return httpWebRequest;
        }
    }
}
