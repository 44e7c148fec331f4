/*
 * A thread-pool timer starts the async Check at once and then after every interval. Each run reads
 * the upload flag from the queue settings and tests reachability only when that flag is set. The
 * _checking flag stays set across the await, so while a slow test is pending, later ticks return
 * at once. Handlers run on timer or continuation threads, and Dispose stops the timer.
 */
using System;
using System.Reflection;
using System.Threading;
using Common.Logging;
using PdfCenter.Domain.Network;
using PdfCenter.Domain.Queue;

namespace PdfCenter.Infrastructure.Network
{
    /// <summary>
    /// Checks every interval whether the selected cloud service is the one uploads go to and, if so, whether it is
    /// reachable; raises the support event, then (for a supported service) the connection event.
    /// </summary>
    public class CloudServiceStatusService : ICloudServiceStatusService, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly INetworkChecker _networkChecker;
        private readonly IUploadQueueSettings _uploadQueueSettings;
        private readonly Timer _timer;
        private int _checking;

        public CloudServiceStatusService(INetworkChecker networkChecker, IUploadQueueSettings uploadQueueSettings, int checkIntervalMilliseconds = 30000)
        {
            _networkChecker = networkChecker;
            _uploadQueueSettings = uploadQueueSettings;
            _timer = new Timer(_ => Check(), null, 0, checkIntervalMilliseconds);
        }

        public event Action CloudServiceConnectionCheckInvalidEvent;
        public event Action CloudServiceConnectionCheckValidEvent;
        public event Action SelectedCloudServiceIsNotSupportedEvent;
        public event Action SelectedCloudServiceIsSupportedEvent;

        /// <summary>
        /// An exception that leaves an async void method has no caller to catch it, so the body
        /// handles errors itself.
        /// </summary>
        private async void Check()
        {
            // A previous run that is still awaiting the network leaves the flag at 1, so this tick
            // is skipped.
            if (Interlocked.Exchange(ref _checking, 1) == 1)
            {
                return;
            }
            try
            {
                // When the document service is not in use, only the not-supported event fires and
                // no connection event follows; finally still clears the flag.
                if (!_uploadQueueSettings.UseGarritecDocumentService)
                {
                    SelectedCloudServiceIsNotSupportedEvent?.Invoke();
                    return;
                }
                SelectedCloudServiceIsSupportedEvent?.Invoke();
                // The support event fires before the await, so listeners learn the support state
                // even when the test is slow or throws.
                var reachable = await _networkChecker.PerformServerReachabilityTest();
                (reachable ? CloudServiceConnectionCheckValidEvent : CloudServiceConnectionCheckInvalidEvent)?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Error("Cloud service status check failed.", ex);
                // A failing reachability test, or a handler that throws, is reported as an invalid
                // connection.
                CloudServiceConnectionCheckInvalidEvent?.Invoke();
            }
            finally
            {
                _checking = 0;
            }
        }

        public void Dispose() => _timer.Dispose();
    }
}
