/*
 * Runs the deployment steps once, in a fixed order, against the SQLite file named by the
 * DatabaseLocation setting. Main fills the SimpleIoc default container first, because every later
 * step pulls its file, path, directory, platform and printer helpers from it. It then creates the
 * database folder and sets the working directory. If no database file exists, it copies in the
 * empty template. After that it brings the schema up to date, migrates user settings and stores
 * the outcome as an application flag, and finishes with cleanup and compaction. Only a failed
 * template copy stops the run early; the database steps log their own errors and the run goes on.
 */
using System;
using System.Reflection;
using System.Security.Principal;
using Common.Logging;
using GalaSoft.MvvmLight.Ioc;
using MigrateDatabaseTool.DB;
using MigrateDatabaseTool.FS;
using MigrateDatabaseTool.Properties;
using PdfCenter.Infrastructure.Database;
using PdfCenter.Infrastructure.FS;
using PdfCenter.Infrastructure.FS.ApplicationFlags;
using PdfCenter.Infrastructure.OperatingSystem;
using PdfCenter.Infrastructure.Platform;
using SystemInterface.IO;
using SystemWrapper.IO;

namespace MigrateDatabaseTool
{
    internal static class Program
    {
        /// <summary>
        /// This exit code is used only when copying the empty template fails. No other step in Main
        /// sets an exit code.
        /// </summary>
        private const int ExitCodeDatabaseCreationFailed = 1;
        /// <summary>
        /// In a static field initializer the current method is the type initializer, so
        /// DeclaringType is Program and the logger is named after it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private static void LogStartup()
        {
            var applicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            Logger.Info("******************************************************************************");
            Logger.Info("PDF Center Database Migration " + applicationVersion + " starts");
            Logger.Info("This application is needed to update the database scheme for PDF Center.");
            Logger.Info("It is designed to be used during deployment/roll-out on customer devices.");
            Logger.Info($"Running in the context of user '{WindowsIdentity.GetCurrent().Name}'");
            Logger.Info("******************************************************************************");
        }

        private static void Main()
        {
            LogStartup();

            Logger.Info("-----------------------create ioc container--------------------------------");
            // This must run before any call to SimpleIoc.Default.GetInstance, because the
            // registrations are made only here.
            CreateIoCContainer();

            Logger.Info("-----------------------prepare environment--------------------------------");

            var workingEnvironment = new WorkingEnvironment(
                SimpleIoc.Default.GetInstance<IFolderOperations>(),
                SimpleIoc.Default.GetInstance<IPath>(),
                SimpleIoc.Default.GetInstance<IDirectory>(),
                SimpleIoc.Default.GetInstance<IFile>());

            // folder creation needs to be done first...
            workingEnvironment.CreateWorkingEnvironment();
            // ...and working directory needs to be set afterwards
            workingEnvironment.SetWorkingDirectory();

            // CreateDatabase copies the template from a relative path, which resolves against the
            // working directory set just above; that is why SetWorkingDirectory has to come first.
            var db = new DatabaseMigration(SimpleIoc.Default.GetInstance<IFile>());

            // An existing file is kept and only upgraded; the template is copied only when no file
            // is present at the configured path.
            if (!workingEnvironment.DatabaseExists(Settings.Default.DatabaseLocation))
            {
                Logger.Info("-----------------------create database--------------------------------");
                try
                {
                    db.CreateDatabase(Settings.Default.DatabaseLocation);
                }
                catch (Exception exception)
                {
                    Logger.Error(exception);
                    Logger.Info($"An unexpected exception occurred. The program will exit with code '{ExitCodeDatabaseCreationFailed}' - Database Creation Failed.");
                    // No database, no migration. :c
                    Environment.Exit(ExitCodeDatabaseCreationFailed);
                }
            }


            Logger.Info("-----------------------update database to latest ef core version-------");
            // This runs before ApplyMigrations, so a file that lacks both the Note table and its
            // history row gets them added before MigrationHelper runs.
            db.UpdateDatabaseToLatestEfCoreVersion(Settings.Default.DatabaseLocation);

            Logger.Info("-----------------------apply migrations--------------------------------");
            db.ApplyMigrations(Settings.Default.DatabaseLocation);

            Logger.Info("-----------------------initialize user settings------------------------");
            var migration = new UserSettingsEntry(
                SimpleIoc.Default.GetInstance<IFile>(),
                SimpleIoc.Default.GetInstance<IPlatformInformationService>(),
                SimpleIoc.Default.GetInstance<IDefaultPrinter>());

            migration.InitializeUserSettings();

            Logger.Info("-----------------------update user settings----------------------------");
            // .Result blocks until the asynchronous migration finishes. If the task faults, the
            // exception surfaces here wrapped in an AggregateException, and Main has no handler
            // around this call.
            var userSettingsMigrationResult = migration.MigrateUserSettingsToPdfCenter().Result;

            var flags = new Flags(SimpleIoc.Default.GetInstance<IApplicationFlagService>());
            // The flag file is written only for a successful result that carries a migration type.
            flags.HandleMigrateUserSettingsToPdfCenterResult(userSettingsMigrationResult);

            Logger.Info("-----------------------remove outdated content----------------------------");
            var maintenance = new DatabaseMaintenance();
            maintenance.DeleteOldData();

            Logger.Info("-----------------------remove OutletId and RetailerId data----------------");
            // This clears RetailerId and OutletId on every DiagnosisFiles row, after the old
            // incidents have been deleted.
            db.RemoveUserData(Settings.Default.DatabaseLocation);

            Logger.Info("-----------------------reduce disk space usage----------------------------");
            // Compaction runs last so that the space freed by the deletions and updates above is
            // given back to the file system.
            maintenance.ReduceDiskSpaceUsage();

            Logger.Info("All done");
        }

        /// <summary>
        /// Factory lambdas are used for the two services that need values from Settings. SimpleIoc
        /// builds the others through their constructors, filling parameters from the interfaces
        /// registered here.
        /// </summary>
        private static void CreateIoCContainer()
        {
            SimpleIoc.Default.Register<IPath, PathWrap>(); // required by IFolderOperations
            SimpleIoc.Default.Register<IDirectory, DirectoryWrap>(); // required by IFolderOperations
            SimpleIoc.Default.Register<IFile, FileWrap>(); // required by IApplicationFlagService (load/save)
            SimpleIoc.Default.Register<IFolderOperations, FolderOperations>(); // folder operations to prepare working environment
            SimpleIoc.Default.Register<IPlatformInformationService, PlatformInformationService>(); // required by UserSettings
            SimpleIoc.Default.Register<IApplicationFlagServiceSettings>(() =>
                    new ApplicationFlagServiceSettings(Settings.Default.ApplicationFlagsBackupFilePath,
                        Settings.Default.TimeoutDirectoryExistsCheck)); // required by IApplicationFlagService
            SimpleIoc.Default.Register<IDefaultPrinter>(() =>
                    new DefaultPrinter(Settings.Default.NovaPDFPrinterName,
                        Settings.Default.OtherVirtualPdfPrinterNames)); // required by UserSettings
            SimpleIoc.Default.Register<IApplicationFlagService, ApplicationFlagService>(); // to handle application flags
        }
    }
}
