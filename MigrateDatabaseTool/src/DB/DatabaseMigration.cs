/*
 * Creates and upgrades the SQLite database file. A missing file is replaced by a copy of an empty
 * template. UpdateDatabaseToLatestEfCoreVersion then adds the Note table and its
 * __EFMigrationsHistory row with raw SQL, but only when neither check finds them; ApplyMigrations
 * then hands over to MigrationHelper. RemoveUserData clears two columns across all DiagnosisFiles
 * rows. Every method except CreateDatabase opens its own ApplicationDbContext on the given path,
 * disposes it before returning, and catches and logs its errors.
 */
using Common.Logging;
using MigrateDatabaseTool.Properties;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.Database.Migrations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SystemInterface.IO;

namespace MigrateDatabaseTool.DB
{
    public class DatabaseMigration
    {
        /// <summary>
        /// This declares Note with an ON DELETE CASCADE foreign key to DiagnosisFiles. It has no IF
        /// NOT EXISTS clause, so SQLite rejects it when the table already exists.
        /// </summary>
        private const string CreateTableNotes =  "CREATE TABLE Note (Id INTEGER NOT NULL CONSTRAINT PK_Note PRIMARY KEY AUTOINCREMENT,Content TEXT NULL, DiagnosisFileId INTEGER NOT NULL, UpdatedAt TEXT NOT NULL,CONSTRAINT FK_Note_DiagnosisFiles_DiagnosisFileId FOREIGN KEY (DiagnosisFileId) REFERENCES DiagnosisFiles (Id) ON DELETE CASCADE)";
        /// <summary>
        /// This is a relative path, resolved against the current working directory at copy time.
        /// </summary>
        private const string InitialDatabaseName = "Assets/DiagnosisFiles-LastEFCore-Empty.sqlite";
        private const string LatestEfCoreMigrationId = "20230222133125_NewTableNotes";
        private const string RemoveUserDataStatement = "UPDATE DiagnosisFiles SET RetailerId = NULL, OutletId = NULL";
        private const string SelectMigrationIdStatement = "SELECT MigrationId FROM __EFMigrationsHistory";
        private const string SelectNoteElements = "SELECT Id FROM Note";
        /// <summary>
        /// This inserts the same migration id as LatestEfCoreMigrationId, so the history check
        /// on a later run finds it and skips the manual step.
        /// </summary>
        private const string UpdateTableEfMigrationsHistory = "INSERT INTO __EFMigrationsHistory (MigrationId, ProductVersion) VALUES ('20230222133125_NewTableNotes', '2.2.6-servicing-10079')";
        private readonly IFile _fileInstance;
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        public DatabaseMigration(IFile fileInstance)
        {
            _fileInstance = fileInstance;
        }

        public void ApplyMigrations(string databaseLocation)
        {
            Logger.Info("Apply migrations for ApplicationContext...");
            try
            {
                var migrationHelper = new MigrationHelper(databaseLocation);
                migrationHelper.UpdateDatabase();
                Logger.Info("...migration(s) applied.");
            }
            catch (Exception exception)
            {
                Logger.Error("...could not apply migrations. The database will not contain the expected state.");
                Logger.Error(exception);
            }
        }

        public void CreateDatabase(string databaseLocation)
        {
            Logger.Info("Create database tables (structure only)...");
            // Overwrite is true, so an existing file at the target is replaced. Exceptions are not
            // caught here; Main catches them and exits with code 1.
            _fileInstance.Copy(InitialDatabaseName, databaseLocation, true);
            Logger.Info("...done.");
        }

        public void RemoveUserData(string databaseLocation)
        {
            using (var applicationDbContext = new ApplicationDbContext(databaseLocation))
            {
                try
                {
                    Logger.Info($"Executing sql command '{RemoveUserDataStatement}'...");
                    // The returned count is the number of rows updated, which is every row in
                    // DiagnosisFiles; for a table of 250 rows the log shows 250.
                    var result = applicationDbContext.Database.ExecuteSqlCommand(RemoveUserDataStatement);
                    Logger.Info($"... with result '{result}'.");
                }
                catch (Exception exception)
                {
                    Logger.Warn("...command failed.", exception);
                }
            }
        }

        public void UpdateDatabaseToLatestEfCoreVersion(string databaseLocation)
        {
            Logger.Info("Update database to latest EF Core version...");

            // Either sign is enough: the history row, or a Note table that can be queried. Both
            // checks turn query errors into false, so a file where both checks return false goes
            // on to the manual creation.
            if (RepositoryHasLatestCoreMigration(databaseLocation) || RepositoryHasTableNotes(databaseLocation))
            {
                Logger.Info("...already done.");
                return;
            }

            ApplyLatestCoreMigrationManually(databaseLocation);
            Logger.Info("...done.");
        }

        private void ApplyLatestCoreMigrationManually(string databaseLocation)
        {
            using (var applicationDbContext = new ApplicationDbContext(databaseLocation))
            {
                // The two commands run in separate try blocks, so the history row is still
                // inserted when creating the table fails.
                try
                {
                    Logger.Info($"Executing sql command '{CreateTableNotes}'...");
                    var createTableNotesResult = applicationDbContext.Database.ExecuteSqlCommand(CreateTableNotes);
                    Logger.Info($"... with result '{createTableNotesResult}'.");
                }
                catch (Exception exception)
                {
                    Logger.Error("...command failed. PDF Center will not work properly!", exception);
                }

                try
                {
                    Logger.Info($"Executing sql command '{UpdateTableEfMigrationsHistory}'...");
                    var updateMigrationHistory = applicationDbContext.Database.ExecuteSqlCommand(UpdateTableEfMigrationsHistory);
                    Logger.Info($"... with result '{updateMigrationHistory}'.");
                }
                catch (Exception exception)
                {
                    Logger.Warn("...command failed.", exception);
                }
            }
        }

        private bool RepositoryHasLatestCoreMigration(string databaseLocation)
        {
            var migrations = new List<string>();
            try
            {
                Logger.Info($"Running sql query '{SelectMigrationIdStatement}'...");
                using (var applicationDbContext = new ApplicationDbContext(databaseLocation))
                {
                    // When __EFMigrationsHistory is missing, the query throws, the list stays
                    // empty and the method returns false.
                    migrations = applicationDbContext.Database.SqlQuery<string>(SelectMigrationIdStatement).ToList();
                    Logger.Info($"...query returned {migrations.Count} elements.");
                }
            }
            catch (Exception exception)
            {
                Logger.Warn($"...query failed. Seems the database is not based on EF Core anymore. {Environment.NewLine} {exception.Message}");
            }

            Logger.Info($"Will return 'true' and quit routine if '{LatestEfCoreMigrationId}' is amongst the returned elements.");
            // The comparison ignores case; an empty list gives false.
            return migrations.Any(s => s.Equals(LatestEfCoreMigrationId, StringComparison.InvariantCultureIgnoreCase));
        }

        private bool RepositoryHasTableNotes(string databaseLocation)
        {
            try
            {
                Logger.Info($"Running sql query '{SelectNoteElements}'...");
                using (var applicationDbContext = new ApplicationDbContext(databaseLocation))
                {
                    var notesElements = applicationDbContext.Database.SqlQuery<long>(SelectNoteElements).ToList();

                    Logger.Info($"...query returned {notesElements.Count} elements.");
                    // A successful query alone proves the table exists, so an empty Note table
                    // also returns true.
                    return true;
                }
            }
            catch (Exception exception)
            {
                Logger.Info($"...query failed. It is very likely the table does not exist and needs to be created manually. {Environment.NewLine} {exception.Message}");
                return false;
            }
        }
    }
}
