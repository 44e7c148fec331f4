/*
 * Directory helpers used by the other classes. Existence checks and creation run on a pool task,
 * and the caller stops waiting once a timeout in milliseconds has passed.
 * CreateNonExistingDirectory is the core: it checks, creates the folder if absent, and turns the
 * outcome into an OperationResultProxy<bool> whose error message prefers the inner exception's
 * text. CreateNonExistingDirectories and GetDirectories build on it, and IsDiskFull sorts an
 * exception by its HRESULT.
 */
using Common.Logging;
using PdfCenter.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace PdfCenter.Infrastructure.FS
{
    public class FolderOperations : IFolderOperations
    {
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public bool CheckDirectoryPath(string path, int timeout)
        {
            return DirectoryExistsTimeout(path, timeout);
        }

        public OperationResultProxy<bool> CreateNonExistingDirectories(
            Dictionary<string, string> fileSystemEnvironmentSetup, int fileOperationTimeout)
        {
            Logger.Trace("enter SetupFileSystemEnvironment");
            // Stops at the first entry that is empty or cannot be created, and later entries are
            // not attempted. An empty dictionary gives success.
            foreach (var setup in fileSystemEnvironmentSetup)
            {
                if (!string.IsNullOrEmpty(setup.Value))
                {
                    var result = CreateNonExistingDirectory(setup.Key, setup.Value, fileOperationTimeout);
                    if (!result.Success)
                    {
                        string msg = "Please make sure configured directory [" + setup.Key + "] can be created.";
                        return new OperationResultProxy<bool>(success: false, errorMessage: msg);
                    }
                }
                else
                {
                    string errorMessage =
                        "Please make sure directory setting for  [" +
                        setup.Key + "] is okay. Currently it is null or empty.";
                    return new OperationResultProxy<bool>(success: false, errorMessage: errorMessage);
                }
            }

            return new OperationResultProxy<bool>(true);
        }

        public OperationResultProxy<bool> CreateNonExistingDirectory(
            string name, string path, int timeout)
        {
            // A timeout counts as "does not exist", so creation is attempted next.
            // Directory.CreateDirectory succeeds on a folder that already exists, so that case
            // still ends in success.
            if (!DirectoryExistsTimeout(path, timeout))
            {
                Logger.Debug("Directory " + path + " does not exist. CreateDirectory " + path);
                try
                {
                    if (CreateDirectoryTimeout(path, timeout))
                    {
                        Logger.Info(name + ": " + path + " exists.");
                        return new OperationResultProxy<bool>(true);
                    }
                    else
                    {
                        Logger.Error("Could not create directory: " + path);
                        return new OperationResultProxy<bool>(success: false);
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception's message is preferred, which turns an
                    // AggregateException rethrown by CreateDirectoryTimeout into the underlying IO
                    // error text.
                    var innerExceptionMsg = ex.Message;
                    Logger.Error("Could not create directory: " + path + ". " + ex.Message);
                    if (ex.InnerException != null)
                    {
                        Logger.Error(ex.InnerException.Message);
                        innerExceptionMsg = ex.InnerException.Message;
                    }

                    return new OperationResultProxy<bool>(success: false, errorMessage: innerExceptionMsg);
                }
            }
            else
            {
                Logger.Info(name + ": " + path + " exists.");
                return new OperationResultProxy<bool>(true);
            }
        }

        public bool IsDiskFull(Exception exception)
        {
            // Keeps the low 16 bits of the HRESULT. For example, 0x80070027 & 0xFFFF = 0x27 = 39,
            // so the method returns true.
            int errorCode = Marshal.GetHRForException(exception) & 65535;
            return errorCode == 112 || errorCode == 39;
        }

        public DirectoryInfo[] GetDirectories(string baseTargetPath, string subFolder, SearchOption searchOption)
        {
            if (string.IsNullOrWhiteSpace(subFolder))
            {
                Logger.Warn($"Will not search for a matching subfolder in '{baseTargetPath}' as it is an empty string. Will return an empty array.");
                return new DirectoryInfo[0];
            }

            // A missing base folder is created first, with a 5000 ms timeout; if that fails, no
            // search is made.
            if (!CreateNonExistingDirectory("TargetOutputPath_Base", baseTargetPath, 5000).Success)
            {
                return new DirectoryInfo[0];
            }

            try
            {
                // subFolder is wrapped in wildcards, so "4711" matches both "A_4711_B" and "4711".
                return new DirectoryInfo(baseTargetPath).GetDirectories($"*{subFolder}*", searchOption);
            }
            catch (Exception e)
            {
                Logger.Error($"Could not create a DirectoryInfo object or get directories from '{baseTargetPath}' with subfolder '{subFolder}'. Will return an empty array.", e);
                return new DirectoryInfo[0];
            }

        }

        private bool CreateDirectoryTimeout(string path, int millisecondsTimeout)
        {
            // If the wait times out, the task keeps running; this method only stops waiting and
            // returns false.
            var task = Task<DirectoryInfo>.Factory.StartNew(() => Directory.CreateDirectory(path));

            try
            {
                // Wait returns false on timeout. If the task faulted, Wait throws
                // AggregateException.
                return task.Wait(millisecondsTimeout) && task.Result != null;
            }
            catch (AggregateException ae)
            {
                // The predicate returns false for every inner exception, so Handle throws again
                // and the exception leaves this method for the caller's catch.
                ae.Handle(x =>
                            {
                                Logger.Error(ae.Message);
                                return false;
                            });
            }

            return false;
        }

        private bool DirectoryExistsTimeout(string path, int millisecondsTimeout)
        {
            try
            {
                // Directory.Exists reports false instead of throwing for paths it cannot read, so
                // the result is false on absence, on an error or on timeout.
                Task<bool> task = new Task<bool>(() => Directory.Exists(path));
                task.Start();
                return task.Wait(millisecondsTimeout) && task.Result;
            }
            catch (AggregateException ae)
            {
                ae.Handle(x =>
                            {
                                Logger.Error(ae.Message);
                                return false;
                            });
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return false;
            }

            return false;
        }
    }
}
