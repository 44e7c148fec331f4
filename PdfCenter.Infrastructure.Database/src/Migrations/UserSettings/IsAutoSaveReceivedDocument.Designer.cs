using PdfCenter.Infrastructure.Database.Contexts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace PdfCenter.Infrastructure.Database.Migrations.UserSettings
{
    [DbContext(typeof(UserSettingsContext))]
    [Migration("20220629052555_IsAutoSaveReceivedDocument")]
    public class IsAutoSaveReceivedDocument : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        { }

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("UPDATE UserSettings SET IsAutoSaveReceivedDocument = 1", suppressTransaction: true);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.UserSettings", b =>
            {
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

                    b.Property<DateTime>("LastModified");

                    b.Property<int>("PdfOutputFileNameStructure");

                    b.Property<string>("PdfOutputPath");
                    
                    b.Property<int>("PdfOutputPathSubLevelOne");

                    b.Property<int>("PdfOutputPathSubLevelThree");

                    b.Property<int>("PdfOutputPathSubLevelTwo");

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
