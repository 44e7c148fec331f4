/*
 * Exposes one read-only database location string, shaped like the diagnosis file repository
 * settings.
 */
namespace PdfCenter.Domain.Database;

public interface IUserSettingsRepositorySettings
{
  string DatabaseLocation { get; }
}
