using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PdfCenter.Infrastructure.Database.Contexts;

namespace PdfCenter.Infrastructure.Database.Migrations.DiagnosisFile
{
    [DbContext(typeof(DiagnosisFileContext))]
    [Migration("20230222133125_NewTableNotes")]
    public class NewTableNotes : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "Note",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Content = table.Column<string>(nullable: true),
                    DiagnosisFileId = table.Column<int>(nullable: false),
                    UpdatedAt = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Note", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Note_DiagnosisFiles_DiagnosisFileId",
                        column: x => x.DiagnosisFileId,
                        principalTable: "DiagnosisFiles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_Note_DiagnosisFileId",
                table: "Note",
                column: "DiagnosisFileId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Note");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.DiagnosisFile", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Brand");

                    b.Property<System.DateTime>("CollectedDate");

                    b.Property<int>("CollectedState");

                    b.Property<string>("DealerCode");

                    b.Property<System.DateTime>("DeletedDate");

                    b.Property<bool>("DeletedState");

                    b.Property<int>("DiagnosisFileType");

                    b.Property<string>("EcuDiogenesName");

                    b.Property<string>("FileExtension");

                    b.Property<string>("Filename");

                    b.Property<string>("LastUsedFilename");

                    b.Property<string>("ModelList");

                    b.Property<string>("ModelRangeName");

                    b.Property<string>("Odometer");

                    b.Property<string>("OrderNumber");

                    b.Property<string>("OutletId");

                    b.Property<System.DateTime>("PrintedDate");

                    b.Property<int>("PrintedState");

                    b.Property<System.DateTime>("ReceivedDate");

                    b.Property<string>("RetailerId");

                    b.Property<int>("SaveTrigger");

                    b.Property<System.DateTime>("SavedDate");

                    b.Property<int>("SavedState");

                    b.Property<int>("SourceApplication");

                    b.Property<string>("SourcePath");

                    b.Property<System.DateTime>("UploadDate");

                    b.Property<int>("UploadState");

                    b.Property<int>("UploadTrigger");

                    b.Property<string>("UserInput");

                    b.Property<string>("VehicleId");

                    b.Property<string>("WorkingPath");

                    b.HasKey("Id");

                    b.ToTable("DiagnosisFiles");
                });

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Incident", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("DiagnosisFileId");

                    b.Property<int>("FailedOperationType");

                    b.Property<string>("FailureMessage");

                    b.Property<System.DateTime>("OccurredAt");

                    b.HasKey("Id");

                    b.HasIndex("DiagnosisFileId");

                    b.ToTable("Incident");
                });

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Note", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Content");

                    b.Property<int>("DiagnosisFileId");

                    b.Property<DateTime>("UpdatedAt");

                    b.HasKey("Id");

                    b.HasIndex("DiagnosisFileId");

                    b.ToTable("Note");
                });

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Incident", b =>
                {
                    b.HasOne("PdfCenter.Infrastructure.Database.DTO.DiagnosisFile", "DiagnosisFile")
                        .WithMany("Incidents")
                        .HasForeignKey("DiagnosisFileId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Note", b =>
                {
                    b.HasOne("PdfCenter.Infrastructure.Database.DTO.DiagnosisFile", "DiagnosisFile")
                        .WithMany("Notes")
                        .HasForeignKey("DiagnosisFileId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
