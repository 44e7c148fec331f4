/*
 * Creates, and on rollback drops, the SQLite table that stores user settings, as the first Entity
 * Framework Core migration for UserSettingsContext. Up builds one table whose integer ID is the
 * auto-incremented primary key, with the settings held in int, bool, DateTime and string columns.
 * Only the two string columns accept null. Down undoes Up by dropping the whole table.
 * BuildTargetModel describes the model as it stands after this migration, and the next migration
 * compares against it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using PdfCenter.Infrastructure.Database.Contexts;

namespace PdfCenter.Infrastructure.Database.Migrations.UserSettings
{
    /// <summary>
    /// Ties the migration to UserSettingsContext. The ID in Migration sets its place among that
    /// context's migrations, so this one runs before the rename of ID.
    /// </summary>
    [DbContext(typeof(UserSettingsContext))]
    [Migration("20191112102359_InitialCreateUserSettings")]
    public class InitialCreateUserSettings : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes every stored row as well, and nothing is copied out
            // first.
            migrationBuilder.DropTable(
                name: "UserSettings");
        }

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "UserSettings",
                columns: table => new
                {
                    ID = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LastModified = table.Column<System.DateTime>(nullable: false),
                    DefaultFolderSystemOption = table.Column<int>(nullable: false),
                    DefaultPaperPrinter = table.Column<string>(nullable: true),
                    DuplexModeForVeryPdf = table.Column<int>(nullable: false),
                    IsAutoPaperPrintReceivedDocument = table.Column<bool>(nullable: false),
                    IsAutoSaveReceivedDocument = table.Column<bool>(nullable: false),
                    IsAutoUploadReceivedDocument = table.Column<bool>(nullable: false),
                    IsDuplexModeForVeryPdf = table.Column<bool>(nullable: false),
                    PdfOutputPath = table.Column<string>(nullable: true),
                    CloudService = table.Column<int>(nullable: false),
                    ReducePdfFileList = table.Column<bool>(nullable: false),
                    SetDiagnosisPdfPrinterAsDefaultPrinter = table.Column<bool>(nullable: false),
                    ShowTooltipOnAutoSaveReceivedDocument = table.Column<bool>(nullable: false),
                    ShowTooltipOnAutoUploadReceivedDocument = table.Column<bool>(nullable: false),
                    TooltipOnAutoSaveReceivedDocumentDuration = table.Column<int>(nullable: false),
                    TooltipOnAutoUploadReceivedDocumentDuration = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // ID is the only key column. The next migration renames it to Id.
                    table.PrimaryKey("PK_UserSettings", x => x.ID);
                });
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            // The entity is named by a type-name string rather than a CLR type, so this model does
            // not need that class to compile. The next migration's model names it under a
            // different namespace.
            modelBuilder.Entity("PdfCenter.Domain.DTO.UserSettings", b =>
                {
                    // ValueGeneratedOnAdd means the database supplies ID when a row is inserted,
                    // which matches the auto-increment column created in Up.
                    b.Property<int>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DefaultFolderSystemOption");

                    b.Property<string>("DefaultPaperPrinter");

                    b.Property<int>("DuplexModeForVeryPdf");

                    b.Property<bool>("IsAutoPaperPrintReceivedDocument");

                    b.Property<bool>("IsAutoSaveReceivedDocument");

                    b.Property<bool>("IsAutoUploadReceivedDocument");

                    b.Property<bool>("IsDuplexModeForVeryPdf");

                    b.Property<System.DateTime>("LastModified");

                    b.Property<string>("PdfOutputPath");

                    b.Property<int>("CloudService");

                    b.Property<bool>("ReducePdfFileList");

                    b.Property<bool>("SetDiagnosisPdfPrinterAsDefaultPrinter");

                    b.Property<bool>("ShowTooltipOnAutoSaveReceivedDocument");

                    b.Property<bool>("ShowTooltipOnAutoUploadReceivedDocument");

                    b.Property<int>("TooltipOnAutoSaveReceivedDocumentDuration");

                    b.Property<int>("TooltipOnAutoUploadReceivedDocumentDuration");

                    b.HasKey("ID");

                    b.ToTable("UserSettings");
                });
        }
    }
}
