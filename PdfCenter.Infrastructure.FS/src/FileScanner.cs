/*
 * Lists the files that match a name filter in each of several folders, top level only, as full
 * paths. GetFileList reads each folder and sorts its files by creation time, ascending, before
 * adding them. The per-folder lists are appended in the order the folders are given. A missing
 * folder or any other error while listing a folder is logged, and the list collected so far for
 * that folder is returned, so one bad folder does not stop the scan of the rest.
 */
using Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.FS
{
    public class FileScanner : IFileScanner
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public async Task<List<string>> GetAllFilesFromWatchingFolders(
            IEnumerable<string> folderListToScan, string fileNameFilter)
        {
            Logger.Trace("enter GetAllFilesFromWatchingFolders");
            var scannedFiles = new List<string>();
            foreach (var folder in folderListToScan)
            {
                scannedFiles.AddRange(
                    await Task.FromResult(GetFileList(folder, fileNameFilter, false)));
            }

            Logger.Info(string.Format("Number of scanned files: {0}", scannedFiles.Count));
            return scannedFiles;
        }

        /// <summary>
        /// fileNameOnly chooses between bare names and full paths; the scanner passes false, so
        /// callers get full paths.
        /// </summary>
        private List<string> GetFileList(string path, string filter, bool fileNameOnly)
        {
            Logger.Trace("enter GetFileList");
            Logger.Debug("Getting a list of all files in given path " + path + " that match the given filter " +
                filter + "... ");
            var fileList = new List<string>();
            try
            {
                var directory = new DirectoryInfo(path);
                {
                    foreach (var infoData in SortByCreationTimeAsc(
                        directory.GetFiles(filter, SearchOption.TopDirectoryOnly)))
                    {
                        if (fileNameOnly)
                        {
                            fileList.Add(infoData.Name);
                        }
                        else
                        {
                            fileList.Add(infoData.FullName);
                        }

                        Logger.Debug("..." + infoData.Name + " added.");
                    }

                    Logger.Debug(string.Format("...done. Found {0} files.", fileList.Count));
                    return fileList;
                }
            }
            catch (DirectoryNotFoundException)
            {
                Logger.Info("Folder does not exist.");
                Logger.Info(string.Format("...done. Found {0} files.", fileList.Count));
                return fileList;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                Logger.Info(string.Format("...done. Found {0} files.", fileList.Count));
                return fileList;
            }
        }

        private static IEnumerable<FileInfo> SortByCreationTimeAsc(IEnumerable<FileInfo> unsortedList)
        {
            // ToList runs the sort at once, so an error reading creation times is raised here,
            // inside the caller's try and before any file is added.
            return unsortedList.OrderBy(x => x.CreationTime).ToList();
        }
    }
}
