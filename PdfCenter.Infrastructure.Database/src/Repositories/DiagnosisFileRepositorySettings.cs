/*
 * Holds the database file path given at construction; code outside the class cannot change it
 * afterwards.
 */
using PdfCenter.Domain.Database;

namespace PdfCenter.Infrastructure.Database.Repositories
{
    public class DiagnosisFileRepositorySettings : IDiagnosisFileRepositorySettings
    {
        public DiagnosisFileRepositorySettings(string databaseLocation)
        {
            DatabaseLocation = databaseLocation;
        }

        public string DatabaseLocation { get; private set; }
    }
}
