/*
 * Launches external programs through System.Diagnostics.Process in two ways: FireAndForget starts
 * one and reports only whether the start succeeded, while Run waits for exit, collects standard
 * output and error through asynchronous line events, and logs them. In Run, each stream's handler
 * appends lines to its own StringBuilder and signals its own event when that stream ends; those
 * events are awaited after exit so the log sees the complete output. A start failure becomes a
 * false return in FireAndForget but a ProcessServiceException in Run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Exceptions;

namespace PdfCenter.Infrastructure.OperatingSystem
{
    /// <summary>
    /// Starts external programs, without waiting for them or to completion, and formats their
    /// redirected output for the log.
    /// </summary>
    public class ProcessService : IProcessService
    {
        /// <summary>
        /// Together with the field below this gives the three seconds Run waits, after the program
        /// has exited, for each redirected stream to signal its end.
        /// </summary>
        private const int WaitHandleTimeoutInSeconds = 1;
        private readonly TimeSpan _additionalWaitHandleTimeout = TimeSpan.FromSeconds(2);
        private static readonly ILog Logger = LogManager.GetLogger<ProcessService>();

        public bool FireAndForget(ProcessInformation processInformation)
        {
            try
            {
                // Disposing the Process object at the end of the block releases only the
                // component; the started program keeps running on its own.
                using var externalProcess =
                    new Process {StartInfo = {FileName = processInformation.FileName, WorkingDirectory = processInformation.WorkingDirectory, Arguments = processInformation.Arguments}};
                externalProcess.Start();
                return true;
            }
            catch (Exception exception) when (exception is ArgumentException || exception is PathTooLongException
                                                                             || exception is InvalidOperationException || exception is Win32Exception)
            {
                // Only the listed start failures are turned into false; any other exception
                // reaches the caller.
                Logger.Warn("Could not start process.", exception);
                return false;
            }
        }

        /// <summary>
        /// Runs the program to its end (a timeout of 0 waits without limit), logs its redirected
        /// output and returns its exit code.
        /// </summary>
        public int Run(ProcessInformation processInformation)
        {
            var output = new StringBuilder();
            var error = new StringBuilder();
            // Each event is set once its stream reports end of data, telling Run that every line
            // of that stream has been appended.
            using var outputClosed = new AutoResetEvent(false);
            using var errorClosed = new AutoResetEvent(false);
            using var process = new Process
            {
                StartInfo = {FileName = processInformation.FileName, WorkingDirectory = processInformation.WorkingDirectory, Arguments = processInformation.Arguments,
                             UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true}
            };
            // Handlers are attached before reading starts with BeginOutputReadLine and
            // BeginErrorReadLine, so every line is delivered to a builder that is already hooked
            // up.
            process.OutputDataReceived += (_, e) => AppendToOutput(e.Data, output, outputClosed);
            process.ErrorDataReceived += (_, e) => AppendToOutput(e.Data, error, errorClosed);
            var processName = Path.GetFileName(processInformation.FileName);
            try
            {
                process.Start();
            }
            catch (Exception exception) when (exception is ArgumentException || exception is InvalidOperationException || exception is Win32Exception)
            {
                throw new ProcessServiceException($"Could not start process '{processInformation.FileName}'.", exception);
            }

            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Any timeout not above zero, negative values included, maps to Timeout.Infinite;
            // otherwise the value is in milliseconds, e.g. 5000 waits five seconds before the
            // program is killed.
            if (!process.WaitForExit(processInformation.Timeout > 0 ? processInformation.Timeout : Timeout.Infinite))
            {
                // An InvalidOperationException from Kill is ignored so that the timeout exception
                // below is the one the caller gets.
                try { process.Kill(); } catch (InvalidOperationException) { }
                throw new ProcessServiceException($"Process '{processName}' did not end within {processInformation.Timeout} ms.");
            }

            // 1 s + 2 s gives 3 s per stream; if a stream has not signalled its end within that
            // time, whatever it has collected so far is logged.
            var waitHandleTimeout = TimeSpan.FromSeconds(WaitHandleTimeoutInSeconds) + _additionalWaitHandleTimeout;
            outputClosed.WaitOne(waitHandleTimeout);
            errorClosed.WaitOne(waitHandleTimeout);
            LogRedirectedOutput(output, message => Logger.Debug(message), processName, "Output");
            LogRedirectedOutput(error, message => Logger.Warn(message), processName, "Error");
            Logger.Info($"Process '{processName}' exited with code {process.ExitCode}.");
            return process.ExitCode;
        }
        
        /// <summary>
        /// Process raises the data event with null Data when a redirected stream closes; that null
        /// becomes the end signal, while every other line is appended followed by a newline.
        /// </summary>
        private void AppendToOutput(string? message, StringBuilder outputBuilder, EventWaitHandle resetEventHandler)
        {
            if (message == null)
                resetEventHandler.Set();
            else
                outputBuilder.AppendLine(message);
        }

        /// <summary>
        /// Standard output is logged at Debug and standard error at Warn; for process 'tool.exe'
        /// and type "Output" the text sits between "--- Output of process 'tool.exe' start ---" and
        /// the matching end line. An empty builder only produces a Debug note.
        /// </summary>
        private void LogRedirectedOutput(StringBuilder builder, Action<string> targetLogger, string processName, string type)
        {
            if (builder.Length > 0)
                targetLogger($"{Environment.NewLine}--- {type} of process '{processName}' start ---" +
                             $"{Environment.NewLine}" +
                             $"{builder}{Environment.NewLine}" +
                             $"--- {type} of process '{processName}' end ---");
            else
                Logger.Debug($"There was no '{type}' output for process '{processName}'.");
        }
    }
}
