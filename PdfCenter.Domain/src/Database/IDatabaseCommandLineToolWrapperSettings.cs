/*
 * Exposes three read-only strings: a command line tool, a data source and a tools path.
 */
namespace PdfCenter.Domain.Database;

public interface IDatabaseCommandLineToolWrapperSettings
{
  string DatabaseCommandLineTool { get; }

  string DataSource { get; }

  string ToolsPath { get; }
}
