/*
 * Migrations configuration for ApplicationDbContext that allows automatic migrations, makes SQLite
 * generate the migration SQL, and adds no seed data.
 */
using System.Data.Entity.Migrations;
using System.Data.SQLite.EF6.Migrations;

namespace PdfCenter.Infrastructure.Database.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<ApplicationDbContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
            SetSqlGenerator("System.Data.SQLite", new SQLiteMigrationSqlGenerator());
        }

        protected override void Seed(ApplicationDbContext context)
        {
        }
    }
}
