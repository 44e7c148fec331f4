/*
 * Tries to repair the SQLite database file by running the sqlite3 command-line tool through
 * cmd.exe. TryToFixDatabase first copies the file to a timestamped backup. It then runs the tool
 * on the current file with recover.commands, and then on a file named DataSource plus ".NEW" with
 * import.commands. Finally it copies that new file over the original and deletes it. Each step
 * after the backup runs only if the one before returned true, and a failure in any of them makes
 * the call return false. All paths come from the injected settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using Common.Logging;
using PdfCenter.Domain;
using PdfCenter.Domain.Database;
using SystemInterface;
using SystemInterface.IO;

namespace PdfCenter.Infrastructure.Database.Tools
{
    [ExcludeFromCodeCoverage]
    public class Sqlite3CommandLineToolWrapper : IDatabaseCommandLineToolWrapper
    {
        private const string NameOfImportCommandsFile = "import.commands";

        private const string NameOfRecoverCommandsFile = "recover.commands";

        private const string ProcessToExecute = "cmd.exe";

        private readonly IDateTime _dateTimeInstance;

        private readonly IFile _fileInstance;

        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IProcessService _processService;

        private readonly IDatabaseCommandLineToolWrapperSettings _settings;

        public Sqlite3CommandLineToolWrapper(
            IDatabaseCommandLineToolWrapperSettings settings, 
            IProcessService processService, 
            IFile fileInstance, 
            IDateTime dateTimeInstance)
        {
            _settings = settings;
            _processService = processService;
            _fileInstance = fileInstance;
            _dateTimeInstance = dateTimeInstance;
        }

        public bool TryToFixDatabase()
        {
            // A failed backup is only logged, and the repair goes ahead without a copy.
            TryToCreateBackupFile();

            if (TryToCreateRecoveryData())
            {
                var newDataSource = _settings.DataSource + ".NEW";

                if (TryToImportRecoveredData(newDataSource))
                {
                    return TryToReplaceOldDatabaseFile(_settings.DataSource, newDataSource);
                }
            }

            return false;
        }

        private bool RunSqliteCommand(string dataSource, string commandFileName)
        {
            try
            {
                var executablePath = _settings.DatabaseCommandLineTool;
                var commandsPath = Path.Combine(_settings.ToolsPath, commandFileName);
                // Backslashes in the database path become forward slashes, and cmd's < redirection
                // feeds the commands file to the tool on standard input. For example, with tool
                // C:\t\sqlite3.exe, ToolsPath C:\t and data source C:\d\a.db, fullArguments
                // becomes /c ""C:\t\sqlite3.exe" "C:/d/a.db" < "C:\t\recover.commands"".
                var arguments = "\"" + dataSource.Replace('\\', '/') + "\" < \"" + commandsPath + "\"";

                // The outer pair of quotes is needed because cmd /c strips the first and last
                // quote of a command line that starts with a quote.
                var fullArguments = "/c \"\"" + executablePath + "\" " + arguments + "\"";
 
                var workingDirectory = _settings.ToolsPath;

                var processInformation = new ProcessInformation(ProcessToExecute, fullArguments, workingDirectory);
                _processService.Run(processInformation);

                // True means only that Run returned without throwing. The tool's exit code and
                // output are not checked here.
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e);

                return false;
            }
        }

        private void TryToCreateBackupFile()
        {
            try
            {
                var sourceFileName = _settings.DataSource;
                // Ticks from the injected clock put the current time into the name, e.g.
                // a.db.637000000000000000.bak.
                var destFileName = string.Format("{0}.{1}.bak", sourceFileName, _dateTimeInstance.Now.Ticks);

                _fileInstance.Copy(sourceFileName, destFileName);

                Logger.Info("Copied database into " + destFileName + " for backup purposes.");
            }
            catch (Exception e)
            {
                Logger.Warn("Could not create backup copy of database.");
                Logger.Error(e.Message);
            }
        }

        private bool TryToCreateRecoveryData()
        {
            return RunSqliteCommand(_settings.DataSource, NameOfRecoverCommandsFile);
        }

        private bool TryToImportRecoveredData(string newDataSource)
        {
            return RunSqliteCommand(newDataSource, NameOfImportCommandsFile);
        }

        private bool TryToReplaceOldDatabaseFile(string oldDataSource, string newDataSource)
        {
            try
            {
                // If the copy succeeds but Delete throws, the original has already been
                // overwritten. Even so, false is returned and the .NEW file stays on disk.
                _fileInstance.Copy(newDataSource, oldDataSource, true);
                _fileInstance.Delete(newDataSource);
            }
            catch (Exception e)
            {
                Logger.Error("Could not replace old database with new database.");
                Logger.Error(e.Message);

                return false;
            }

            return true;
        }
    }
}
