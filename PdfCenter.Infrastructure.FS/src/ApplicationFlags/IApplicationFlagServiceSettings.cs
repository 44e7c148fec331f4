/*
 * Supplies a flags backup file path and a directory-existence check timeout.
 */
namespace PdfCenter.Infrastructure.FS.ApplicationFlags
{
    public interface IApplicationFlagServiceSettings
    {
        string ApplicationFlagsBackupFilePath { get; }
        int TimeoutDirectoryExistsCheck { get; }
    }
}
