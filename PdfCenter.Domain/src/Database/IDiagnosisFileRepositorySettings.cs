/*
 * Exposes one read-only string, a database location, for a repository to read.
 */
namespace PdfCenter.Domain.Database;

public interface IDiagnosisFileRepositorySettings
{
  string DatabaseLocation { get; }
}
