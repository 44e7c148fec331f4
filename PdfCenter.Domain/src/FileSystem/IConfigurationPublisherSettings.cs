/*
 * Exposes two read-only path strings named for settings publishing.
 */
namespace PdfCenter.Domain.FileSystem;

public interface IConfigurationPublisherSettings
{
  string PublishSettingFileUploadEnabledPath { get; }

  string PublishSettingsForSupportCasesPath { get; }
}
