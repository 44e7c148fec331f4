/*
 * A System.Threading.Timer calls Check on a thread-pool thread, once right away and then after
 * every interval. Each run reads the output path from the shared user settings and asks the folder
 * helper to create it, within the timeout, if it is missing. The _checking flag keeps runs from
 * overlapping. Handlers therefore run on the timer's thread, not the UI thread, and Dispose stops
 * the timer.
 */
using System;
using System.Reflection;
using System.Threading;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Network;

namespace PdfCenter.Infrastructure.FS
{
    /// <summary>
    /// Checks every interval whether the configured PdfOutputPath exists or can be created (as the save queue
    /// does) and raises the valid or invalid event.
    /// </summary>
    public class PDFOutputPathStatusService : IPDFOutputPathStatusService, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IFolderOperations _folderOperations;
        private readonly UserSettingsSingleton _userSettings;
        /// <summary>
        /// Passed to CreateNonExistingDirectory as its limit in milliseconds, 5000 by default.
        /// </summary>
        private readonly int _timeout;
        private readonly Timer _timer;
        /// <summary>
        /// Holds 0 while idle and 1 while a check runs; Interlocked.Exchange sets it and the
        /// finally block clears it.
        /// </summary>
        private int _checking;

        public PDFOutputPathStatusService(IFolderOperations folderOperations, UserSettingsSingleton userSettings,
            int checkIntervalMilliseconds = 30000, int timeoutMilliseconds = 5000)
        {
            _folderOperations = folderOperations;
            _userSettings = userSettings;
            _timeout = timeoutMilliseconds;
            // A due time of 0 starts the first check at once, so handlers attached after that
            // first run only see the next one, 30 seconds later by default.
            _timer = new Timer(_ => Check(), null, 0, checkIntervalMilliseconds);
        }

        public event Action PdfOutputPathSettingInvalidEvent;
        public event Action PdfOutputPathSettingValidEvent;

        private void Check()
        {
            // Exchange returns the old value, so a check that is still waiting on a slow path
            // makes this tick return at once instead of queuing behind it.
            if (Interlocked.Exchange(ref _checking, 1) == 1)
            {
                return;
            }
            try
            {
                var path = _userSettings.CurrentSettings?.PdfOutputPath;
                // Missing settings or a blank path count as invalid without any file system
                // access; otherwise a folder that exists or can be created counts as valid.
                var valid = !string.IsNullOrWhiteSpace(path) &&
                            _folderOperations.CreateNonExistingDirectory("PdfOutputPath", path, _timeout).Success;
                if (!valid)
                {
                    Logger.Warn($"PDF output path '{path}' is not reachable.");
                }
                (valid ? PdfOutputPathSettingValidEvent : PdfOutputPathSettingInvalidEvent)?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Error("PDF output path check failed.", ex);
                // Any exception, including one thrown by a handler of the valid event, is reported
                // as an invalid path.
                PdfOutputPathSettingInvalidEvent?.Invoke();
            }
            finally
            {
                _checking = 0;
            }
        }

        public void Dispose() => _timer.Dispose();
    }
}
