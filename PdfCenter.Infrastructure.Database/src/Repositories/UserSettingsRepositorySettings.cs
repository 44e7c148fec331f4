/*
 * Carries the database location that UserSettingsRepository reads on every call, so setting it
 * later redirects the calls that follow.
 */
using PdfCenter.Domain.Database;

namespace PdfCenter.Infrastructure.Database.Repositories
{
    public class UserSettingsRepositorySettings : IUserSettingsRepositorySettings
    {
        public UserSettingsRepositorySettings(string databaseLocation)
        {
            this.DatabaseLocation = databaseLocation;
        }
        public string DatabaseLocation { get; set; }
    }
}
