namespace PdfCenter.Domain.FileSystem;

public interface IConfigurationPublisher
{
  /// <summary>
  /// Writes the current settings to files for support cases and for Garritec.
  /// </summary>
  void PublishSettingsForSupportCases();

  void PublishSettingsForGarritec();
}
