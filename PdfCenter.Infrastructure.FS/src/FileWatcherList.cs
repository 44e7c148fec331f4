/*
 * Creates one FileWatcher for each configured path, all using the same filter, and funnels their
 * detections into one NewDocumentDetectedEvent with this list as sender. StartWatching sets up
 * every path even when earlier ones fail, and it reports success only if all of them succeed.
 */
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PdfCenter.Infrastructure.FS
{
    public class FileWatcherList : INewDocumentDetected
    {
        private readonly string _filter;
        private readonly List<string> _paths;
        /// <summary>
        /// Keeps every watcher referenced for as long as this list exists.
        /// </summary>
        private readonly List<FileWatcher> _fileWatchers = new List<FileWatcher>();

        public FileWatcherList(List<string> paths, string filter)
        {
            _paths = paths;
            _filter = filter;
        }

        /// <summary>
        ///     Event gets fired when a new file is added to the watched folder and has been watched completely.
        /// </summary>
        public event EventHandler<FileSystemEventArgs> NewDocumentDetectedEvent;

        public OperationResultProxy<string> StartWatching()
        {
            var resultList = new List<OperationResultProxy<string>>();

            foreach (string path in _paths)
            {
                var fileWatcher = new FileWatcher(path, _filter);
                // Subscribed before setup, so no notice is lost from a watcher that has just
                // started.
                fileWatcher.NewDocumentDetectedEvent += FileWatcherOnNewDocumentDetectedEvent;
                _fileWatchers.Add(fileWatcher);
                resultList.Add(fileWatcher.SetupFileWatcher());
            }

            // Failure texts are joined with no separator, so two failures give their two messages
            // back to back. When every path succeeds, the message is an empty string.
            string errors = resultList
                .Where(r => !r.Success)
                .Aggregate("", (aggr, item) => aggr + item.Result);

            return new OperationResultProxy<string>(resultList.All(r => r.Success), errors);
        }

        private void FileWatcherOnNewDocumentDetectedEvent(FileSystemEventArgs fileSystemEventArgs)
        {
            NewDocumentDetectedEvent?.Invoke(this, fileSystemEventArgs);
        }
    }
}
