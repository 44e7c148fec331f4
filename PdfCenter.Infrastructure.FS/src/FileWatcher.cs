/*
 * Watches one folder for newly created files that match a filter and passes each creation notice
 * on to subscribers of NewDocumentDetectedEvent. SetupFileWatcher builds and starts a
 * FileSystemWatcher. If that fails because the folder is missing, it tries to create the folder
 * and calls itself again; for any other error, it blocks the thread for ten minutes and then
 * retries. The event is raised from the underlying watcher's Created notice, so it runs on a
 * thread chosen by FileSystemWatcher rather than on the caller's thread.
 */
using Common.Logging;
using PdfCenter.Domain;
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace PdfCenter.Infrastructure.FS
{
    public class FileWatcher
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly string _filter;
        private readonly string _path;
        /// <summary>
        /// Holds the running watcher; it is assigned only after the watcher has been started.
        /// </summary>
        private FileSystemWatcher _watcher;

        public FileWatcher(string path, string filter)
        {
            _path = path;
            _filter = filter;
        }

        /// <summary>
        ///     Event gets fired when a new file is added to the watched folder and has been watched completely.
        /// </summary>
        public event Action<FileSystemEventArgs> NewDocumentDetectedEvent;

        /// <summary>
        /// Only the try branch returns success. The error branches either return a failure or call
        /// this method again, so one call can block for several ten-minute waits.
        /// </summary>
        public OperationResultProxy<string> SetupFileWatcher()
        {
            try
            {
                Logger.Info("Setting up file watcher");
                // Kept in a field once it runs, so it is not collected while this instance is in use.
                var watcher = new FileSystemWatcher
                {
                    Path = _path,
                    Filter = _filter
                };
                Logger.Info("File watcher set up successfully. Watching for new created files at " + watcher.Path);
                watcher.Created += OnNewFileDetected;
                watcher.EnableRaisingEvents = true;
                _watcher = watcher;

                return new OperationResultProxy<string>("File watcher set up successfully", true);
            }
            catch (FileNotFoundException ex)
            {
                Logger.Error(ex.Message);
                // The folder to create is taken from the exception's FileName. If that is null,
                // CreateFolder creates nothing, reports success, and setup is retried.
                var fileDirectory = Path.GetDirectoryName(ex.FileName);
                if (CreateFolder(fileDirectory))
                {
                    return SetupFileWatcher();
                }
                else
                {
                    Logger.Info("Could not setup file watcher.");
                    return new OperationResultProxy<string>("Could not setup file watcher for directory " + _path + ".",
                        success: false);
                }
            }
            catch (ArgumentException e)
            {
                // Setting Path to a directory that does not exist throws ArgumentException, so
                // this branch creates _path itself and retries.
                Logger.Error(e.ToString());
                if (CreateFolder(_path))
                {
                    return SetupFileWatcher();
                }
                else
                {
                    Logger.Info("Could not setup file watcher.");
                    return new OperationResultProxy<string>("Could not setup file watcher.", success: false);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                // 10 * 60 * 1000 ms = 600000 ms, or ten minutes, during which the calling thread
                // is blocked before the next attempt. No limit is set on the number of attempts.
                Thread.Sleep(10 * 60 * 1000);
                return SetupFileWatcher();
            }
        }

        private bool CreateFolder(string dir)
        {
            try
            {
                Logger.Info("Try to create watch folder");
                // A null directory is skipped but still counts as created.
                if (dir != null)
                {
                    Directory.CreateDirectory(dir);
                }

                Logger.Info("Watch folder created");
                return true;
            }
            catch (Exception e)
            {
                Logger.Info("Watch folder not created!");
                Logger.Error(e.ToString());
                return false;
            }
        }

        private void OnNewFileDetected(object sender, FileSystemEventArgs e)
        {
            RaiseNewDocumentDetectedEvent(e);
        }

        private void RaiseNewDocumentDetectedEvent(FileSystemEventArgs eventArgs)
        {
            NewDocumentDetectedEvent?.Invoke(eventArgs);
        }
    }
}
