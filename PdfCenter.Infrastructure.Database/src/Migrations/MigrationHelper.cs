/*
 * Builds a DbMigrator aimed at the database at a given location, then applies all pending schema
 * migrations when UpdateDatabase is called.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Reflection;
using Common.Logging;

namespace PdfCenter.Infrastructure.Database.Migrations
{
    public class MigrationHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly DbMigrator _dbMigrator;

        public MigrationHelper(string databaseLocation)
        {
            // The context is disposed once construction ends; the configuration keeps only its
            // connection string and provider name.
            using (var context = new ApplicationDbContext(databaseLocation))
            {
                // The provider name comes from the context's non-public InternalContext, read
                // through reflection, because DbConnectionInfo needs it alongside the connection
                // string.
                var internalContext = context.GetType().GetProperty("InternalContext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
                var providerName = (string)internalContext.GetType().GetProperty("ProviderName")!.GetValue(internalContext);

                var configuration = new Configuration
                {
                    TargetDatabase = new DbConnectionInfo(context.Database.Connection.ConnectionString, providerName)
                };

                _dbMigrator = new DbMigrator(configuration);
            }
        }

        public void UpdateDatabase()
        {
            // Applies every pending migration, including automatic ones, to the target database.
            _dbMigrator.Update();
        }
    }
}
