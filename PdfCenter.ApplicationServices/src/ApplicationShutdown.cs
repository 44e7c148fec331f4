/*
 * Ends the process with a given exit code after logging the supplied stack trace, and can first
 * launch a separate visualizer program that shows an error message. The four-argument PerformExit
 * optionally logs the message and starts the visualizer through IProcessService, then delegates to
 * the two-argument overload, which calls Environment.Exit. A failure to launch the visualizer is
 * logged and swallowed, so the exit still takes place.
 */
using System;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.Domain;

namespace PdfCenter.ApplicationServices
{
    public class ApplicationShutdown
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IApplicationShutdownSettings _settings;
        private readonly IProcessService _processService;

        /// <summary>
        /// Prefix of the single argument passed to the visualizer.
        /// </summary>
        private const string MessageParameter = "-m";

        public ApplicationShutdown(IApplicationShutdownSettings settings, IProcessService processService)
        {
            _settings = settings;
            _processService = processService;
        }

        public void PerformExit(string stacktrace, int exitCode)
        {
            Logger.Error(stacktrace);
            Logger.Info(string.Format("Application will be closed with return code {0}", exitCode));
            // Environment.Exit does not return, so nothing placed after this call would run.
            Environment.Exit(exitCode);
        }

        public void PerformExit(string stacktrace, int exitCode, bool visualize, string errorMessage)
        {
            if (visualize)
            {
                Logger.Error(errorMessage);
                // Runs before PerformExit so the visualizer is launched while this process is
                // still alive.
                ShowSupportDialog(errorMessage);
            }

            PerformExit(stacktrace, exitCode);
        }

        private void ShowSupportDialog(string errorMessage)
        {
            try
            {
                var executable = _settings.ShutdownVisualizerAppPath;
                // Example: errorMessage Disk full gives the argument -m="Disk full".
                var args = MessageParameter + "=\"" + errorMessage + "\"";
                // Any exception from reading the path, building the process information or
                // starting it is caught below, so the caller still reaches the exit.
                var workingDirectory = Path.GetDirectoryName(executable);
                var processInformation = new ProcessInformation(executable, args, workingDirectory);

                _processService.FireAndForget(processInformation);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
