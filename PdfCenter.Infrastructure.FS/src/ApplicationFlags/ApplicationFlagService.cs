/*
 * Keeps a set of boolean application flags in one XML file whose path comes from the settings.
 * Loading reads that file into the cached instance. If the file is missing, loading writes the
 * current default instance so the next load finds it. Saving rewrites the file. If the folder is
 * missing, saving asks the folder operations to create it and then calls itself again. Errors are
 * logged and not thrown, so a load always returns an ApplicationFlags instance and a save gives
 * the caller no outcome.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Common.Logging;
using PdfCenter.Domain;

namespace PdfCenter.Infrastructure.FS.ApplicationFlags
{
    public class ApplicationFlagService : IApplicationFlagService
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly IFolderOperations _folderOperations;
        private readonly IApplicationFlagServiceSettings _settings;
        private readonly XmlSerializer _xmlSerializer;
        /// <summary>
        /// Cached flags. They start as a default instance so a load that fails can still return
        /// something. Afterwards they hold the last instance read from disk.
        /// </summary>
        private ApplicationFlags _applicationFlags;

        public ApplicationFlagService(IFolderOperations folderOperations, IApplicationFlagServiceSettings settings)
        {
            _folderOperations = folderOperations;
            _settings = settings;
            _applicationFlags = new ApplicationFlags();
            // One serializer, built for the ApplicationFlags root type, serves both reading and
            // writing.
            _xmlSerializer = new XmlSerializer(typeof(ApplicationFlags));
        }

        public ApplicationFlags LoadApplicationFlags()
        {
            Logger.Trace("loading application flags (from file)");
            try
            {
                // Only existence decides this branch. A file that exists but cannot be read or
                // parsed ends in the catch below, and the previous cache is returned.
                if (File.Exists(_settings.ApplicationFlagsBackupFilePath))
                {
                    using var fileStream = new FileStream(_settings.ApplicationFlagsBackupFilePath, FileMode.Open);
                    // The cache is replaced as a whole. A flag absent from the XML comes back
                    // false, and MigrationInfo stays null if its element is absent.
                    _applicationFlags = (ApplicationFlags) _xmlSerializer.Deserialize(fileStream);
                    fileStream.Close();
                }
                else
                {
                    Logger.Info("Could not find application flags. Creating new file...");
                    // Writes the default instance, so a first run creates the file with every
                    // boolean false and MigrationInfo left out.
                    SaveApplicationFlags(_applicationFlags);
                }

                return _applicationFlags;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                // On failure the cache is returned unchanged: defaults on a first failing load,
                // otherwise the values from the last successful load.
                return _applicationFlags;
            }
        }

        public void SaveApplicationFlags(ApplicationFlags applicationFlags)
        {
            try
            {
                // FileMode.Create truncates any existing file, so each save rewrites the whole
                // document rather than appending.
                using var fileStream = new FileStream(_settings.ApplicationFlagsBackupFilePath, FileMode.Create);
                using TextWriter tw = new StreamWriter(fileStream);
                _xmlSerializer.Serialize(tw, applicationFlags);
                tw.Close();
                fileStream.Close();

                Logger.Info("Saved application flags successfully.");
            }
            catch (DirectoryNotFoundException)
            {
                // Only DirectoryNotFoundException gets this recovery. Every other exception goes
                // to the last catch and is only logged.
                try
                {
                    var directoryName = Path.GetDirectoryName(_settings.ApplicationFlagsBackupFilePath);

                    Logger.Info("Directory " + directoryName + " does not exist. Try to create...");
                    // Creation is handed to the folder operations with a fixed label string, the
                    // file's directory and the timeout from settings. Only the result's Success
                    // flag is checked.
                    var operationResultProxyCreateDirectory =
                        _folderOperations.CreateNonExistingDirectory(
                            @"[USERDATAFOLDER]config\GarritecPdfPrinter", directoryName,
                            _settings.TimeoutDirectoryExistsCheck);
                    if (operationResultProxyCreateDirectory.Success)
                    {
                        // Retries the full save now that the directory is reported to exist. If
                        // this attempt throws DirectoryNotFoundException again, it comes back
                        // through this same branch.
                        SaveApplicationFlags(applicationFlags);
                    }
                    else
                    {
                        Logger.Error("Could not save application flags.");
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Error("Could not save application flags.");
                    Logger.Error(ex);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Could not save application flags.");
                Logger.Error(ex);
            }
        }
    }
}
