/*
 * Prepares the file system before any database access. It creates the folder that will hold the
 * database file, points the process working directory at the application's base directory, and
 * reports whether the database file already exists. Both setup steps only log their failures and
 * return normally, so the caller always carries on.
 */
using System;
using System.Reflection;
using Common.Logging;
using MigrateDatabaseTool.Properties;
using PdfCenter.Infrastructure.FS;
using SystemInterface.IO;

namespace MigrateDatabaseTool.FS
{
    public class WorkingEnvironment
    {
        private readonly IDirectory _directoryInstance;
        private readonly IFile _fileInstance;
        private readonly IFolderOperations _folderOperations;
        private readonly IPath _pathInstance;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public WorkingEnvironment(IFolderOperations folderOperations, IPath pathInstance, IDirectory directoryInstance,
            IFile fileInstance)
        {
            _folderOperations = folderOperations;
            _pathInstance = pathInstance;
            _directoryInstance = directoryInstance;
            _fileInstance = fileInstance;
        }

        public void CreateWorkingEnvironment()
        {
            Logger.Info("Setting up working environment...");

            // With an empty DatabaseLocation no folder is created. Only the parent directory of
            // the configured path is passed on, never the file path itself.
            if (!string.IsNullOrEmpty(Settings.Default.DatabaseLocation))
            {
                var response = _folderOperations.CreateNonExistingDirectory(nameof(Settings.Default.DatabaseLocation),
                    _pathInstance.GetDirectoryName(Settings.Default.DatabaseLocation), Settings.Default.TimeoutDirectoryExistsCheck);
                // A failed folder creation is only logged. A later template copy into the missing
                // folder would throw there instead.
                if (!response.Success)
                {
                    Logger.Error("Could not create folder for database.");
                }
            }

            Logger.Info("...done");
        }

        public bool DatabaseExists(string databaseLocation)
        {
            return _fileInstance.Exists(databaseLocation);
        }

        public void SetWorkingDirectory()
        {
            try
            {
                // Relative paths, such as the template under Assets, resolve against this
                // directory rather than the directory the tool was started from.
                _directoryInstance.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Logger.Info($@"Working directory set to: {_directoryInstance.GetCurrentDirectory()}");
            }
            catch (Exception ex)
            {
                Logger.Warn(
                    @"Could not set the working directory to the base directory of the application. This may result in 'Directory or File not found' exceptions.",
                    ex);
            }
        }
    }
}
