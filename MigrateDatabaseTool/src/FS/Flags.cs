/*
 * Turns a user settings migration result into an application flag. Only a success that names a
 * migration type causes the flag file to be loaded, its MigrationInfo replaced, and the file saved
 * again. Failures and incomplete results are only logged.
 */
using System.Reflection;
using Common.Logging;
using PdfCenter.Infrastructure.FS.ApplicationFlags;

namespace MigrateDatabaseTool.FS
{
    public class Flags
    {
        private readonly IApplicationFlagService _applicationFlagService;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public Flags(IApplicationFlagService applicationFlagService)
        {
            _applicationFlagService = applicationFlagService;
        }

        /// <summary>
        /// Handle migration result based on success state. If migration was successful, set the flags; if it was not successful, log the error.
        /// </summary>
        /// <param name="result">the result of an user settings migration</param>
        public void HandleMigrateUserSettingsToPdfCenterResult(DB.MigrationResult result)
        {
            // A result with Success null, as built by the parameterless MigrationResult
            // constructor, fails both checks and leaves no flag change and no log line.
            if (result.Success.HasValue)
            {
                if (result.Success.Value)
                {
                    if (result.Type.HasValue)
                    {
                        var flags = _applicationFlagService.LoadApplicationFlags();
                        // This replaces any earlier MigrationInfo. InfoAlreadyShown is reset to
                        // false for the new type.
                        flags.MigrationInfo = new MigrationInfo
                        {
                            InfoAlreadyShown = false,
                            Type = result.Type.Value
                        };
                        _applicationFlagService.SaveApplicationFlags(flags);
                    }
                    else
                    {
                        Logger.Error("Unexpected MigrationResult given: Success is set, but Type is missing.");
                        Logger.Info("Will not publish migration instructions as the result is incomplete.");
                    }
                }
            }

            // Log if migration was not successful
            if (result.Success.HasValue)
            {
                // This branch is reached only when Success is explicitly false; nothing is saved
                // then.
                if (!result.Success.Value)
                {
                    Logger.Info("Will not publish migration instructions as the migration to Diagnosis PDF Printer was unsuccessful.");
                }
            }
        }
    }
}
