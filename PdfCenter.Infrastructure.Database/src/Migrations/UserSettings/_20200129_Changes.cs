/*
 * Renames the UserSettings key column from ID to Id, and back again, leaving the other columns as
 * they are. Up and Down are exact inverses, so rolling back restores the name set by the initial
 * migration. BuildTargetModel records the resulting model. In that model the entity type sits in
 * the Infrastructure.Database.DTO namespace and its key property is Id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using PdfCenter.Infrastructure.Database.Contexts;

namespace PdfCenter.Infrastructure.Database.Migrations.UserSettings
{
    /// <summary>
    /// The ID in Migration sorts after the initial migration, so the rename is applied only once
    /// the table exists.
    /// </summary>
    [DbContext(typeof(UserSettingsContext))]
    [Migration("20200129101622_20200129_Changes")]
    public class _20200129_Changes : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back needs the column to be named Id, as Up left it. Otherwise the rename
            // has nothing to act on.
            migrationBuilder.RenameColumn(
                name: "Id",
                table: "UserSettings",
                newName: "ID");
        }

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Up expects the table created by the initial migration, where the column is still
            // named ID.
            migrationBuilder.RenameColumn(
                name: "ID",
                table: "UserSettings",
                newName: "Id");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.UserSettings", b =>
                {
                    // The key property is now Id, matching the renamed column, and the database
                    // still generates its value on insert.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("CloudService");

                    b.Property<int>("DefaultFolderSystemOption");

                    b.Property<string>("DefaultPaperPrinter");

                    b.Property<int>("DuplexModeForVeryPdf");

                    b.Property<bool>("IsAutoPaperPrintReceivedDocument");

                    b.Property<bool>("IsAutoSaveReceivedDocument");

                    b.Property<bool>("IsAutoUploadReceivedDocument");

                    b.Property<bool>("IsDuplexModeForVeryPdf");

                    b.Property<System.DateTime>("LastModified");

                    b.Property<string>("PdfOutputPath");

                    b.Property<bool>("ReducePdfFileList");

                    b.Property<bool>("SetDiagnosisPdfPrinterAsDefaultPrinter");

                    b.Property<bool>("ShowTooltipOnAutoSaveReceivedDocument");

                    b.Property<bool>("ShowTooltipOnAutoUploadReceivedDocument");

                    b.Property<int>("TooltipOnAutoSaveReceivedDocumentDuration");

                    b.Property<int>("TooltipOnAutoUploadReceivedDocumentDuration");

                    b.HasKey("Id");

                    b.ToTable("UserSettings");
                });
        }
    }
}
