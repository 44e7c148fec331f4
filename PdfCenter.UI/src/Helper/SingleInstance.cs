/*
 * Lets the first running copy of the application keep a named system mutex and receive the
 * command-line arguments of later copies over a named pipe. Mutex and pipe share one name, the
 * string form of the GUID passed in, so every copy built with the same GUID finds the same
 * objects. The first copy listens and handles ArgumentsReceived, while a later copy checks
 * IsFirstInstance and sends its arguments.
 */
using Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PdfCenter.UI.Helper
{
    public sealed class SingleInstance : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly Guid _identifier;
        private readonly Mutex _mutex;
        private readonly bool _ownsMutex;

        public SingleInstance(Guid id)
        {
            _identifier = id;

            // Requesting initial ownership gives this thread the mutex only when the mutex is
            // newly created; _ownsMutex is then true, and in every later copy it is false.
            _mutex = new Mutex(true, _identifier.ToString(), out _ownsMutex);
        }

        public bool IsFirstInstance => _ownsMutex;


        public event EventHandler<GenericEventArgs<string>> ArgumentsReceived;

        public void Dispose()
        {
            // Only the owning copy releases; ReleaseMutex must run on the thread that constructed
            // this object, because a mutex belongs to the thread that acquired it. Every copy
            // closes its handle.
            if (_mutex != null && _ownsMutex)
            {
                _mutex.ReleaseMutex();
            }

            _mutex?.Dispose();
        }


        /// <summary>
        /// Listens in the background for arguments passed by successive instances
        /// </summary>
        public void ListenForArgumentsFromSuccessiveInstances()
        {
            Task.Factory.StartNew(() =>
            {
                using (NamedPipeServerStream pipeServerStream = new NamedPipeServerStream(_identifier.ToString()))
                using (StreamReader sr = new StreamReader(pipeServerStream))
                {
                    while (true)
                    {
                        Logger.Debug("Waiting for connection to receive arguments form successive (second) instances");
                        pipeServerStream.WaitForConnection();
                        Logger.Debug("Server connection established...receiving arguments");

                        // A failed read or a throwing handler loses this batch only; the pipe is
                        // still disconnected and the next copy is waited for.
                        try
                        {
                            List<string> result = new List<string>();
                            while (pipeServerStream.IsConnected)
                            {
                                string line;
                                // Reading ends when the sender disposes its writer and closes the
                                // pipe, so one connection delivers exactly one batch of lines.
                                while ((line = sr.ReadLine()) != null)
                                {
                                    result.Add(line);
                                }
                            }

                            // Raised on the background task's thread, not the UI thread, so
                            // handlers that touch WPF objects must dispatch to the UI thread.
                            CallOnArgumentsReceived(result.ToArray());
                        }
                        catch (Exception ex)
                        {
                            Logger.Error("Could not receive arguments from a successive instance.", ex);
                        }

                        pipeServerStream.Disconnect();
                    }
                }
            });
        }

        public void PassArgumentsToFirstInstance(string[] arguments)
        {
            NamedPipeClientStream pipeClient = null;
            try
            {
                pipeClient = new NamedPipeClientStream(_identifier.ToString());
                pipeClient.Connect();
                using (StreamWriter writer = new StreamWriter(pipeClient))
                {
                    // The writer now owns the pipe and closes it on dispose, so the reference is
                    // cleared to keep finally from disposing it twice; if Connect throws, finally
                    // disposes the client.
                    pipeClient = null;
                    foreach (string argument in arguments)
                    {
                        // One argument per line: an argument containing a line break arrives as
                        // two entries.
                        writer.WriteLine(argument);
                    }
                }
            }
            finally
            {
                pipeClient?.Dispose();
            }
        }

        /// <summary>
        /// Call when there are some data send 
        /// </summary>
        private void CallOnArgumentsReceived(string[] args)
        {
            if (ArgumentsReceived != null)
            {
                if (args == null)
                {
                    args = new string[1];
                }

                ArgumentsReceived.Invoke(this, new GenericEventArgs<string> { Data = args});
            }
        }
    }
}
