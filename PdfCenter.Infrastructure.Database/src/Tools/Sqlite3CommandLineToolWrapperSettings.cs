/*
 * Holds the three paths the sqlite wrapper reads: the tool executable, the database file, and the
 * folder holding the commands files, which also serves as the working directory. All values are
 * fixed at construction and never checked.
 */
using System.Diagnostics.CodeAnalysis;
using PdfCenter.Domain.Database;

namespace PdfCenter.Infrastructure.Database.Tools
{
    [ExcludeFromCodeCoverage]
    public class Sqlite3CommandLineToolWrapperSettings : IDatabaseCommandLineToolWrapperSettings
    {
        public Sqlite3CommandLineToolWrapperSettings(
            string databaseCommandLineTool,
            string dataSource,
            string toolsPath)
        {
            DatabaseCommandLineTool = databaseCommandLineTool;
            DataSource = dataSource;
            ToolsPath = toolsPath;
        }

        public string DatabaseCommandLineTool { get; }

        public string DataSource { get; }

        public string ToolsPath { get; }
    }
}
