/*
 * Immutable holder of the watcher configuration. It turns the folder list from a StringCollection
 * into a List<string> once, at construction.
 */
using PdfCenter.Domain.FileSystem;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PdfCenter.Infrastructure.FS
{
    public class FileWatcherSettings : IFileWatcherSettings
    {
        public FileWatcherSettings(StringCollection folderListToScan, string fileNameFilter,
            string internalStorageForCopiedFiles)
        {
            FolderListToScan = ConvertFromStringCollection(folderListToScan);
            FileNameFilter = fileNameFilter;
            InternalStorageForCopiedFiles = internalStorageForCopiedFiles;
        }

        public string FileNameFilter { get; }

        public List<string> FolderListToScan { get; }

        public string InternalStorageForCopiedFiles { get; }

        /// <summary>
        /// Copies entries in the same order, null entries included. A null collection makes the
        /// foreach throw, so construction fails.
        /// </summary>
        private List<string> ConvertFromStringCollection(StringCollection folderListToScan)
        {
            var folderList = new List<string>();
            foreach (string folder in folderListToScan)
            {
                folderList.Add(folder);
            }

            return folderList;
        }
    }
}
