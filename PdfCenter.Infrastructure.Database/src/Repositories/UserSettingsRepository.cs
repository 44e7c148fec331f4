/*
 * Reads and rewrites the single user settings row in the database at the configured location.
 * Every call opens a new context and, unlike the diagnosis file repository, takes no semaphore.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using PdfCenter.Domain.Database;
using PdfCenter.Infrastructure.Database.DTO;
using Common.Logging;

namespace PdfCenter.Infrastructure.Database.Repositories
{
    public class UserSettingsRepository : IUserSettingsRepository
    {
        private readonly IUserSettingsRepositorySettings _repositorySettings;

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        public UserSettingsRepository(IUserSettingsRepositorySettings userSettingsRepositorySettings)
        {
            Logger.Trace("Enter UserSettingsRepository");
            _repositorySettings = userSettingsRepositorySettings;
        }

        /// <summary>
        /// Returns the first settings row, or null when the table is empty.
        /// </summary>
        public async Task<UserSettings?> CurrentSettings()
        {
            Logger.Trace("enter CurrentSettings");
            using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
            {
                return await context.UserSettings.FirstOrDefaultAsync();
            }
        }

        /// <summary>
        /// Same query as CurrentSettings, run synchronously.
        /// </summary>
        public UserSettings? CurrentSettingsSync()
        {
            Logger.Trace("enter CurrentSettings");
            using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
            {
                return context.UserSettings.FirstOrDefault();
            }
        }

        /// <summary>
        /// Adds the row when none exists yet. Any exception is logged and rethrown, so the caller
        /// does not take a failed save for a saved one.
        /// </summary>
        public async Task<UserSettings> Update(UserSettings updatedSettings)
        {
            Logger.Trace("enter Update");
            try
            {
                using (ApplicationDbContext context = new ApplicationDbContext(_repositorySettings.DatabaseLocation))
                {
                    UserSettings? settingsFromContext = await context.UserSettings.FirstOrDefaultAsync();

                    if (settingsFromContext == null)
                        context.UserSettings.Add(updatedSettings);
                    else
                        context.Entry(settingsFromContext).CurrentValues.SetValues(updatedSettings);
                    await context.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }

            return updatedSettings;
        }

    }
}
