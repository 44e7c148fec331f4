using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.Domain;

namespace PdfCenter.Infrastructure.FS
{
    /// <summary>
    /// Static and instance helpers for copying, deleting and moving files, including collecting
    /// 0-byte files into one folder.
    /// </summary>
    public class FileOperations
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public static OperationResultProxy<bool> CopyDocumentTo(string sourcePath, string targetPath, string filename, bool overwrite = true) {
            // Exceptions are not caught here, so a failed copy reaches the caller instead of
            // becoming a false result.
            File.Copy(sourcePath, Path.Combine(targetPath, filename), overwrite);
            Logger.Info($"Copied file '{sourcePath}' successfully to '{targetPath}' with name '{filename}'.");
            return new OperationResultProxy<bool>(true, "", Path.Combine(targetPath, filename), "");
        }

        /// <summary>
        /// Perform a file deletion
        /// </summary>
        public static OperationResultProxy<bool> DeleteFile(string path) {
            Logger.Trace("enter DeleteFile");
            try {
                Logger.Debug($"Delete file {path}");
                File.Delete(path);
                Logger.Debug("...file deleted successfully.");
                return new OperationResultProxy<bool>(true);
            } catch (Exception e) {
                Logger.Error($"Could not delete file {path}!");
                Logger.Error(e.Message);
                return new OperationResultProxy<bool>(false, e.Message, "", "");
            }
        }

        public static void MoveZeroByteFile(string fileSourcePath, string targetFolderPath) {
            Logger.Trace("enter MoveZeroByteFile");
            TryMoveFile(targetFolderPath, fileSourcePath);
        }

        /// <summary>
        /// Any file already at the target is deleted first, so a move overwrites it; if that delete
        /// fails, nothing is moved. Note that the parameter order is target then source, which is
        /// the reverse of MoveZeroByteFile.
        /// </summary>
        public static void TryMoveFile(string targetFolderPath, string fileSourcePath) {
            try {
                var fileName = Path.GetFileName(fileSourcePath);

                if (fileName != null) {
                    var fileTargetPath = Path.Combine(targetFolderPath, fileName);
                    try {
                        File.Delete(fileTargetPath);
                    } catch (Exception e) {
                        Logger.Error($"Could not delete file {fileTargetPath} before moving operation!");
                        Logger.Error(e.Message);
                        // The move cannot replace the file still there, so the source is kept.
                        return;
                    }

                    try {
                        File.Move(fileSourcePath, fileTargetPath);
                        Logger.Trace($"Moved file {fileSourcePath} to {targetFolderPath}");
                    } catch (Exception e) {
                        Logger.Error($"Could not move 0 byte file {fileSourcePath} to {targetFolderPath}!");
                        Logger.Error(e.Message);
                        // The target was cleared above, so if it exists now the move got that far
                        // and the source is deleted so one copy remains.
                        HandleFileMoveFailure(fileSourcePath, fileTargetPath);
                    }
                }
            } catch (Exception e) {
                Logger.Error($"Could not get file name or target path from given fileSourcePath: {fileSourcePath}");
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns a list of absolute file paths to 0-byte files
        /// </summary>
        public List<string> GetAllZeroByteFiles(StringCollection folderListToScan, string defaultFileNameFilter) {
            var fileList = new List<string>();

            foreach (var folderPath in folderListToScan) {
                try {
                    // Searches all subfolders; any folder that fails is logged and skipped, and
                    // the scan goes on with the next one.
                    foreach (var file in Directory.EnumerateFiles(folderPath, defaultFileNameFilter, SearchOption.AllDirectories)) {
                        try {
                            var fileInfo = new FileInfo(file);
                            // Only files of exactly 0 bytes are kept; files whose size cannot be
                            // read are skipped.
                            if (fileInfo.Length > 0) {
                                continue;
                            }
                            fileList.Add(file);
                        } catch (Exception e) {
                            Logger.Error($"Could not create FileInfo for {file}!");
                            Logger.Error(e.Message);
                        }
                    }
                } catch (Exception e) {
                    Logger.Error($"Could not EnumerateFiles in {folderPath}!");
                    Logger.Error(e.Message);
                }
            }

            Logger.Info(string.Format("Found {0} file(s) that have a file size of 0 bytes", fileList.Count));

            return fileList;
        }

        public long GetFileSize(string currentElementSourcePath) {
            Logger.Trace("enter GetFileSize");
            try {
                var file = new FileInfo(currentElementSourcePath);
                Logger.Trace($"size for {currentElementSourcePath} is {file.Length}");
                return file.Length;
            } catch (Exception e) {
                // Returning 0 on error makes an unreadable file look the same as an empty one.
                Logger.Error("Could not determine file size! Will return 0.");
                Logger.Error(e.Message);

                return 0;
            }
        }

        /// <summary>
        /// Checks if file is locked
        /// </summary>
        /// <param name="filename">Path to file</param>
        /// <returns>true if the file is locked or an IOException occurred trying to access the file</returns>
        public bool IsFileLocked(string filename) {
            Logger.Trace("enter IsFileLocked");
            var isLocked = false;

            try {
                using (File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            } catch (FileNotFoundException) {
                Logger.Error("Cannot check if file is locked! It does not exist!");
                throw;
            } catch (IOException) {
                isLocked = true;
            }

            Logger.Trace($"File {filename} is locked: {isLocked}");
            return isLocked;
        }

        public void MoveAllZeroByteFiles(List<string> fileList, string targetFolderPath) {
            Logger.Trace("enter MoveAllZeroByteFiles");
            foreach (var filePath in fileList) {
                // Null or empty entries are skipped, so one bad entry does not stop the rest of
                // the list.
                if (string.IsNullOrEmpty(filePath)) {
                    Logger.Warn("File source path list contains null or empty string value!");
                    continue;
                }

                TryMoveFile(targetFolderPath, filePath);
            }
        }

        private static void HandleFileMoveFailure(string fileSourcePath, string fileTargetPath) {
            Logger.Trace("enter HandleFileMoveFailure");
            try {
                // The source is deleted only when the target exists; TryMoveFile calls this only
                // after clearing the target, so an existing target is the moved copy.
                if (File.Exists(fileTargetPath)) {
                    File.Delete(fileSourcePath);
                    Logger.Trace($"Deleted file {fileSourcePath} because it was already moved to {fileTargetPath}.");
                }
            } catch (Exception e) {
                Logger.Error($"Could not delete file {fileSourcePath}.");
                Logger.Error(e.Message);
            }
        }
    }
}
