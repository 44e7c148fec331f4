/*
 * Runs two cleanup passes on the application database, each with its own short-lived context and
 * its own error handling. The first removes incidents older than a threshold fixed at
 * construction; the second rebuilds the SQLite file with VACUUM. Errors in either pass are logged
 * and swallowed, so a failed deletion does not stop compaction.
 */
using MigrateDatabaseTool.Properties;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.DTO;
using System;
using System.Linq;
using System.Reflection;
using Common.Logging;

namespace MigrateDatabaseTool.DB
{
    public class DatabaseMaintenance
    {
        /// <summary>
        /// This value is passed to AddMonths, so the negative number moves the threshold one
        /// calendar month back from construction time.
        /// </summary>
        private const int AmountOfMonthsToKeepData = -1;
        private readonly DateTime _threshold;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public DatabaseMaintenance()
        {
            // AddMonths clamps to the length of the target month. For example, an instance built
            // at noon on the 31st of a month that follows a 30-day month gets noon on the 30th of
            // that earlier month.
            _threshold = DateTime.UtcNow.AddMonths(AmountOfMonthsToKeepData);
        }

        public void DeleteOldData()
        {
            Logger.Info($"DeleteOldData on ApplicationDbContext: Removing incidents which hit the threshold 'AmountOfMonthsToKeepData'" +
                        $" of '{AmountOfMonthsToKeepData}'.");

            try
            {
                using (var applicationDbContext = new ApplicationDbContext(Settings.Default.DatabaseLocation))
                {
                    // Matching rows are loaded into memory so that RemoveRange can mark them. An
                    // incident exactly at the threshold is kept, because the test is strictly less
                    // than.
                    var incidentsToRemove = applicationDbContext.Incidents.Where(incident => incident.OccurredAt < _threshold).ToList();

                    if (incidentsToRemove.Count > 0)
                    {
                        Logger.Info($"Will delete '{incidentsToRemove.Count}' incident(s)'.");

                        applicationDbContext.Incidents.RemoveRange(incidentsToRemove);

                        Logger.Info("Saving changes to database - this may take some time...");
                        applicationDbContext.SaveChanges();
                        Logger.Info("...all outdated incidents deleted.");
                    }
                    else
                    {
                        Logger.Info("Nothing to delete.");
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error("An unexpected error occurred while trying to delete old data.");
                Logger.Error(exception);
            }
        }

        public void ReduceDiskSpaceUsage()
        {
            Logger.Info("Rebuild the database file and repack it into a minimal amount of disk space.");
            try
            {
                using (var applicationDbContext = new ApplicationDbContext(Settings.Default.DatabaseLocation))
                {
                    // SQLite refuses to run VACUUM inside a transaction, so Entity Framework is
                    // told not to wrap the command in one.
                    applicationDbContext.Database.ExecuteSqlCommand(System.Data.Entity.TransactionalBehavior.DoNotEnsureTransaction, "VACUUM;");

                    Logger.Info("The SQL command 'VACUUM;' was executed successfully.");
                }
            }
            catch (Exception exception)
            {
                Logger.Error("An unexpected error occurred while trying to delete old data.");
                Logger.Error(exception);
            }
        }
    }
}
