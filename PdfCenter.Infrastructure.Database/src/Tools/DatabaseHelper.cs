/*
 * Checks whether a SQLite file can be read as this application's database, and reads its stored
 * schema version. Each check opens its own context on the path, runs a query and catches any
 * exception. A failure is logged and reported as false or null, so callers never receive the
 * exception.
 */
using System;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Common.Logging;

namespace PdfCenter.Infrastructure.Database.Tools
{
    [ExcludeFromCodeCoverage]
    public class DatabaseHelper
    {
        public bool DatabaseIsValid(string path)
        {
            // Test if 'DiagnosisFile', 'Note' and 'Incident' tables and entries are readable
            try
            {
                using (var context = new ApplicationDbContext(path))
                {
                    // ToList forces the query to run, and the rows are thrown away. Loading
                    // incidents and notes together with their files shows that all three tables
                    // and the links between them can be read.
                    context.DiagnosisFiles.Include(file => file.Incidents).Include(file => file.Notes).ToList();

                    Logger.Info("Database @ " + path + " for 'DiagnosisFiles', 'Notes', and 'Incidents' seems to be valid.");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Database @ " + path + " for 'DiagnosisFiles', 'Notes', and/or 'Incidents' seems to be invalid.", e);
                return false;
            }
            
            // Test if 'UserSettings' table and entries are readable
            try
            {
                // This check runs in its own try block, so a failure here is logged separately
                // from a failure on the diagnosis tables.
                using (var context = new ApplicationDbContext(path))
                {
                    context.UserSettings.ToList();

                    Logger.Info("Database @ " + path + " for 'UserSettings' seems to be valid.");
                }
            }
            catch (Exception e)
            {
                Logger.Error("Database @ " + path + " for 'UserSettings' seems to be invalid.", e);
                return false;
            }

            // Everything is fine - database can be used in PdfCenter!
            return true;
        }

        public Version GetDatabaseVersion(string path)
        {
            try
            {
                using (var context = new ApplicationDbContext(path))
                {
                    // Only the first row is read. If the table is empty, the method returns null,
                    // just as it does when reading fails.
                    var databaseVersion = context.DatabaseVersion.FirstOrDefault();
                    if (databaseVersion != null)
                    {
                        Logger.Info($"Database version fetched: '{databaseVersion.Version}' from '{databaseVersion.UpdatedAt:s}'.");
                        // A stored "1.2.0" parses to 1.2.0. A value such as "3" or "abc" makes the
                        // Version constructor throw, and the catch below then returns null.
                        return new Version(databaseVersion.Version);
                    }

                    Logger.Error("Could not fetch database version. Will return 'null'.");
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Could not fetch database version. Will return 'null'.", e);
                return null;
            }
        }

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
    }
}
