/*
 * Connects once in the background to the PDF output path from user settings and reports the
 * outcome. StartBackgroundCheck runs the connect on a BackgroundWorker thread, and the work step
 * logs the result and records it in ConnectionSuccessful. The completion step then raises
 * NetShareConnectionCheckFinished, after which subscribers read the flag.
 */
using Common.Logging;
using PdfCenter.Domain;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace PdfCenter.UI.Helper.NetShares
{
    public class NetShareConnectionHandler : INetShareConnectionHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly string _netSharePath;

        public NetShareConnectionHandler(UserSettingsSingleton userSettingsSingleton)
        {
            // Lowercased with the invariant culture so the result does not depend on the user's
            // locale; a null output path throws here.
            _netSharePath = userSettingsSingleton.CurrentSettings.PdfOutputPath.ToLower(CultureInfo.InvariantCulture);
            ConnectionSuccessful = false;
        }

        public bool ConnectionSuccessful { get; private set; }

        public event Action NetShareConnectionCheckFinished;

        /// <summary>
        /// Start check.
        /// </summary>
        public void StartBackgroundCheck()
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork +=
                BackgroundWorkerEstablishConnectionOnDoWork;
            backgroundWorker.RunWorkerCompleted +=
                BackgroundWorkerEstablishConnectionOnRunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Work in progress
        /// </summary>
        private void BackgroundWorkerEstablishConnectionOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            int check = NetShareAPI.ConnectANetShare(_netSharePath);
            if (check == 0)
            {
                Logger.Info("Establish connection to " + _netSharePath + " successfully.");
                ConnectionSuccessful = true;
            }
            else
            {
                // Win32Exception turns the nonzero result code into the system's error text for
                // the log.
                string error = new Win32Exception(check).Message;
                Logger.Warn(
                    $"Establish connection to {_netSharePath} fails. Result {check} ({error})");
                ConnectionSuccessful = false;
            }
        }

        /// <summary>
        /// Work finished
        /// </summary>
        private void BackgroundWorkerEstablishConnectionOnRunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // Runs on the context that called RunWorkerAsync, which is the UI thread when started
            // from it. An exception in the work step does not stop this event, and the flag then
            // keeps its previous value.
            NetShareConnectionCheckFinished?.Invoke();
        }
    }
}
