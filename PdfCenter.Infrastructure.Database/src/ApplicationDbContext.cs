/*
 * Maps diagnosis files, their incidents and notes, user settings and the version record onto a
 * SQLite database through Entity Framework. Each constructor either builds a pooled connection
 * from a file path or takes a given connection, and passes it to the base context. OnModelCreating
 * fixes the table names and the links from each diagnosis file to its incidents and notes.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite;
using Common.Logging;
using PdfCenter.Infrastructure.Database.DTO;
using PdfCenter.Infrastructure.Database.SQLite;

namespace PdfCenter.Infrastructure.Database
{
    public class ApplicationDbContext : DbContext
    {
        /// <summary>
        /// Passing true makes the context dispose the connection along with itself; the SQLite
        /// provider configuration is registered afterwards.
        /// </summary>
        public ApplicationDbContext(string databaseLocation) : base(GetConnection(databaseLocation), true)
        {
            DbConfiguration.SetConfiguration(new SqLiteConfiguration());
        }

        public ApplicationDbContext() : base(GetConnection("C:\\ProgramData\\Bradeto-Dorberio\\userdata\\data\\GarritecPdfPrinter\\DiagnosisFiles.sqlite"), true)
        {
        }

        public ApplicationDbContext(DbConnection connection) : base(connection, true)
        {
        }
        
        public DbSet<DatabaseVersion> DatabaseVersion { get; set; }
        public DbSet<DiagnosisFile> DiagnosisFiles { get; set; }

        public DbSet<Incident> Incidents { get; set; }
        public DbSet<Note> Notes { get; set; }
        public DbSet<UserSettings> UserSettings { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Incident>().ToTable("Incident");
            modelBuilder.Entity<Note>().ToTable("Note");
            modelBuilder.Entity<DatabaseVersion>().ToTable("DatabaseVersion");

            // WithRequired makes every incident and every note point to exactly one diagnosis
            // file.
            modelBuilder.Entity<DiagnosisFile>()
                .HasMany(u => u.Incidents)
                .WithRequired(e => e.DiagnosisFile);

            modelBuilder.Entity<DiagnosisFile>()
                .HasMany(u => u.Notes)
                .WithRequired(e => e.DiagnosisFile);
        }

        private static DbConnection GetConnection(string databaseLocation)
        {
            // With pooling, contexts opened one after another on the same path can reuse a
            // connection instead of reopening the file.
            return new SQLiteConnection(new SQLiteConnectionStringBuilder
            {
                DataSource = databaseLocation,
                Pooling = true
            }.ToString());
        }

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
    }
}
