/*
 * Holds two paths given at construction and exposes them unchanged through get-only properties for
 * IConfigurationPublisherSettings. The constructor does no checking, so null or empty values pass
 * through as they are.
 */
using PdfCenter.Domain.FileSystem;

namespace PdfCenter.Infrastructure.FS {
    public class ConfigurationPublisherSettings : IConfigurationPublisherSettings {
        public ConfigurationPublisherSettings(string publishSettingFileUploadEnabledPath, string publishSettingsForSupportCasesPath) {
            PublishSettingFileUploadEnabledPath = publishSettingFileUploadEnabledPath;
            PublishSettingsForSupportCasesPath = publishSettingsForSupportCasesPath;
        }

        public string PublishSettingFileUploadEnabledPath { get;  }
        public string PublishSettingsForSupportCasesPath { get; }
    }
}
