/*
 * Registers the SQLite ADO.NET factory, its Entity Framework factory and the provider services, so
 * Entity Framework can build queries and commands for SQLite connections.
 */
using System.Data.Entity;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace PdfCenter.Infrastructure.Database.SQLite
{
    public class SqLiteConfiguration : DbConfiguration
    {
        public SqLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
        }
    }
}
