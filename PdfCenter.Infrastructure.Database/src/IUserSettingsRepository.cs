/*
 * Contract to read the current user settings asynchronously or synchronously, and to update them,
 * getting back a UserSettings.
 */
using System.Threading.Tasks;
using PdfCenter.Infrastructure.Database.DTO;

namespace PdfCenter.Infrastructure.Database
{
    public interface IUserSettingsRepository
    {
        Task<UserSettings> CurrentSettings();

        /*
         * Provides a way to retrieving the current settings in a synchronous manner.
         */
        UserSettings CurrentSettingsSync();

        Task<UserSettings> Update(UserSettings updatedSettings);
    }
}
