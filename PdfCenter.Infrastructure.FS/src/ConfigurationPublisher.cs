/*
 * Publishes the current user settings to files at paths taken from
 * IConfigurationPublisherSettings. One entry point writes the whole settings object as text. The
 * other writes or deletes a marker file depending on three order-number and upload flags. Both
 * follow the same order: SetupTargetEnvironment makes sure the directory part of the target path
 * exists, a failed result is logged and ends the call, and only then is the file touched. Errors
 * from writing or deleting are caught and logged, and neither public method returns a result to
 * its caller.
 */
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.FileSystem;
using SystemInterface.IO;
using System;
using System.Reflection;

namespace PdfCenter.Infrastructure.FS
{
    public class ConfigurationPublisher : IConfigurationPublisher
    {
        /// <summary>
        /// Whole text written to the marker file when any of the three flags is set.
        /// </summary>
        private const string UploadEnabledFileContent = "Enabled";

        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IConfigurationPublisherSettings _configurationPublisherSettings;
        private readonly IFolderOperations _folderOperations;
        private readonly IFile _fileWrapper;
        private readonly IPath _pathWrapper;
        private readonly UserSettingsSingleton _userSettings;

        public ConfigurationPublisher(UserSettingsSingleton userSettings,
            IConfigurationPublisherSettings configurationPublisherSettings,
            IFolderOperations folderOperations,
            IFile fileWrapper,
            IPath pathWrapper)
        {
            _userSettings = userSettings;
            _configurationPublisherSettings = configurationPublisherSettings;

            _folderOperations = folderOperations;
            _fileWrapper = fileWrapper;
            _pathWrapper = pathWrapper;
        }

        public void PublishSettingsForSupportCases()
        {
            Logger.Trace("enter PublishSettingsForSupportCases");
            // Writes whatever ToString of the current settings returns, in full.
            PublishAllSettings();
        }

        public void PublishSettingsForGarritec()
        {
            Logger.Trace("enter PublishSettingsForGarritec");

            PublishOrderNumberRequiredSetting();
        }

        private void PublishAllSettings()
        {
            // The first argument is only a label that the folder operation uses in its log lines.
            var targetFolderCreationResult = SetupTargetEnvironment(
                "PublishSettingsForSupportCasesPath", _configurationPublisherSettings.PublishSettingsForSupportCasesPath);

            if (!targetFolderCreationResult.Success)
            {
                Logger.Warn("Could not publish user settings! Target folder " +
                    _configurationPublisherSettings.PublishSettingsForSupportCasesPath + " could not be created.");
                Logger.Error(targetFolderCreationResult.ErrorMessage);
                return;
            }

            try
            {
                // WriteAllText replaces an existing file, so the file holds only the latest
                // snapshot and no history.
                _fileWrapper.WriteAllText(_configurationPublisherSettings.PublishSettingsForSupportCasesPath, _userSettings.CurrentSettings.ToString());
            }
            catch (Exception e)
            {
                Logger.Warn("Could not publish user settings!");
                Logger.Error(e.Message);
            }
        }

        private void PublishOrderNumberRequiredSetting()
        {
            var targetFolderCreationResult = SetupTargetEnvironment(
                "PublishSettingFileUploadEnabledPath", _configurationPublisherSettings.PublishSettingFileUploadEnabledPath);

            if (!targetFolderCreationResult.Success)
            {
                Logger.Warn("Could not publish file upload enabled settings for ElveLin! Target folder " +
                    _configurationPublisherSettings.PublishSettingFileUploadEnabledPath + " could not be created.");
                Logger.Error(targetFolderCreationResult.ErrorMessage);
                return;
            }

            try
            {
                // The marker is written when any one of the three flags is true. For example, with
                // auto-upload off but the folder structure containing the order number, the marker
                // is still written.
                if (_userSettings.CurrentSettings.IsAutoUploadReceivedDocument
                    || _userSettings.CurrentSettings.FolderStructureContainsOrderNumber
                    || _userSettings.CurrentSettings.FileNameStructureContainsOrderNumber)
                {
                    _fileWrapper.WriteAllText(_configurationPublisherSettings.PublishSettingFileUploadEnabledPath, UploadEnabledFileContent);
                    Logger.Info("Published setting 'order number required' successfully. File " +
                        _configurationPublisherSettings.PublishSettingFileUploadEnabledPath + " created.");
                }
                else
                {
                    // When all three flags are false, the marker is removed. File.Delete does not
                    // throw if the file is already absent, so repeated calls are harmless.
                    _fileWrapper.Delete(_configurationPublisherSettings.PublishSettingFileUploadEnabledPath);
                    Logger.Info("Published setting 'order number not required' successfully. File " +
                        _configurationPublisherSettings.PublishSettingFileUploadEnabledPath + " deleted.");
                }
            }
            catch (Exception e)
            {
                Logger.Warn("Could not publish setting 'order number (not) required'!");
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Only the directory of the path is created, never the file itself. The 5 passed here is a
        /// timeout that FolderOperations treats as milliseconds, both for the existence check and
        /// for the creation.
        /// </summary>
        private OperationResultProxy<bool> SetupTargetEnvironment(string name, string path)
        {
            string targetDirectory = _pathWrapper.GetDirectoryName(path);
            return _folderOperations.CreateNonExistingDirectory(name, targetDirectory, 5);
        }
    }
}
