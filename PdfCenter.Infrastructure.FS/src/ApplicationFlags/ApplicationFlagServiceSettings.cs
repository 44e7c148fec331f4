/*
 * Immutable holder for the flags file path and the directory-check timeout that
 * ApplicationFlagService reads. Both are fixed at construction.
 */
namespace PdfCenter.Infrastructure.FS.ApplicationFlags
{
    public class ApplicationFlagServiceSettings : IApplicationFlagServiceSettings
    {
        public ApplicationFlagServiceSettings(string applicationFlagsBackupFilePath, int timeoutDirectoryExistsCheck)
        {
            ApplicationFlagsBackupFilePath = applicationFlagsBackupFilePath;
            TimeoutDirectoryExistsCheck = timeoutDirectoryExistsCheck;
        }

        public string ApplicationFlagsBackupFilePath { get; }
        /// <summary>
        /// Passed unchanged to CreateNonExistingDirectory when the flags folder has to be created.
        /// </summary>
        public int TimeoutDirectoryExistsCheck { get; }
    }
}
