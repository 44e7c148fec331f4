/*
 * Sets up the first schema for the diagnosis-file SQLite database. Up creates a DiagnosisFiles
 * table and an Incident table, in which each row belongs to one diagnosis file, and indexes that
 * link. Down drops both tables in reverse order. BuildTargetModel describes the entity model this
 * schema matches. The methods share no state; Entity Framework Core picks this class by the
 * identifier in the Migration attribute and the context type in the DbContext attribute, and calls
 * Up or Down when moving the database forward or back past it.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PdfCenter.Infrastructure.Database.Migrations.DiagnosisFile
{
    /// <summary>
    /// Represents the migration class used for initial schema creation.
    /// </summary>
    [DbContext(typeof (Contexts.DiagnosisFileContext))]
    [Migration("20200117143837_InitialCreate")]
    public class InitialCreate : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Performs the database schema operations that revert this migration.
        /// </summary>
        /// <param name="migrationBuilder">The <see cref="MigrationBuilder"/> instance used to build database operations to be executed by the migration.</param>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Incident goes first because its foreign key points at DiagnosisFiles. Dropping
            // DiagnosisFiles while Incident still referenced it would clash with that constraint.
            migrationBuilder.DropTable(
                name: "Incident");

            migrationBuilder.DropTable(
                name: "DiagnosisFiles");
        }

        /// <summary>
        /// Performs the database schema operations associated with migrating the database to target this state.
        /// </summary>
        /// <param name="migrationBuilder">The <see cref="MigrationBuilder"/> instance used to build database operations to be executed by the migration.</param>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every text column is nullable, but every int, bool and DateTime column is not. A row
            // therefore needs a value for each date and state column even before the matching step
            // has happened. The int state, trigger, type and application columns hold plain
            // integer codes. The SQLite autoincrement annotation on Id makes SQLite hand out new
            // ids on insert and never reuse the id of a deleted row.
            migrationBuilder.CreateTable(
                name: "DiagnosisFiles",
                columns: table => new
                    {
                        Id = table.Column<int>(nullable: false)
                            .Annotation("Sqlite:Autoincrement", true),
                        Filename = table.Column<string>(nullable: true),
                        FileExtension = table.Column<string>(nullable: true),
                        SourcePath = table.Column<string>(nullable: true),
                        WorkingPath = table.Column<string>(nullable: true),
                        ReceivedDate = table.Column<DateTime>(nullable: false),
                        DiagnosisFileType = table.Column<int>(nullable: false),
                        VehicleId = table.Column<string>(nullable: true),
                        OrderNumber = table.Column<string>(nullable: true),
                        DealerCode = table.Column<string>(nullable: true),
                        OutletId = table.Column<string>(nullable: true),
                        RetailerId = table.Column<string>(nullable: true),
                        Brand = table.Column<string>(nullable: true),
                        ModelRangeName = table.Column<string>(nullable: true),
                        ModelList = table.Column<string>(nullable: true),
                        SourceApplication = table.Column<int>(nullable: false),
                        UserInput = table.Column<string>(nullable: true),
                        SavedDate = table.Column<DateTime>(nullable: false),
                        SavedState = table.Column<int>(nullable: false),
                        SaveTrigger = table.Column<int>(nullable: false),
                        UploadDate = table.Column<DateTime>(nullable: false),
                        UploadState = table.Column<int>(nullable: false),
                        UploadTrigger = table.Column<int>(nullable: false),
                        PrintedDate = table.Column<DateTime>(nullable: false),
                        PrintedState = table.Column<int>(nullable: false),
                        CollectedDate = table.Column<DateTime>(nullable: false),
                        CollectedState = table.Column<int>(nullable: false),
                        DeletedState = table.Column<bool>(nullable: false),
                        DeletedDate = table.Column<DateTime>(nullable: false)
                    },
                constraints: table =>
                {
                    // Id is the only key column, so rows are found and linked by this generated
                    // number alone and not by filename or path.
                    table.PrimaryKey("PK_DiagnosisFiles", x => x.Id);
                });

            // This table is created after DiagnosisFiles because its foreign key names
            // DiagnosisFiles as the principal table, which must already exist.
            migrationBuilder.CreateTable(
                name: "Incident",
                columns: table => new
                    {
                        Id = table.Column<int>(nullable: false)
                            .Annotation("Sqlite:Autoincrement", true),
                        DiagnosisFileId = table.Column<int>(nullable: false),
                        OccurredAt = table.Column<DateTime>(nullable: false),
                        FailureMessage = table.Column<string>(nullable: true)
                    },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Incident", x => x.Id);
                    // DiagnosisFileId is not nullable, so every incident must point at an existing
                    // diagnosis file. One file can have any number of incidents. With Cascade,
                    // deleting a DiagnosisFiles row also deletes all of its Incident rows, so no
                    // incident outlives its file.
                    table.ForeignKey(
                        name: "FK_Incident_DiagnosisFiles_DiagnosisFileId",
                        column: x => x.DiagnosisFileId,
                        principalTable: "DiagnosisFiles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign key columns by itself. This index speeds up finding a
            // file's incidents and the cascade delete, which has to locate them.
            migrationBuilder.CreateIndex(
                name: "IX_Incident_DiagnosisFileId",
                table: "Incident",
                column: "DiagnosisFileId");
        }

        /// <summary>
        /// Provides access to the model building to allow setting annotations on the model.
        /// </summary>
        /// <param name="modelBuilder">The <see cref="ModelBuilder"/> being used to build the model.</param>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The annotation records which Entity Framework Core tooling built this model; it does
            // not change the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            // The entity is named by a type-name string, so this model does not depend on the
            // current shape of the DiagnosisFile class. Properties appear here in alphabetical
            // order, which does not change the column order Up creates. String properties stay
            // optional and value-type properties stay required by convention, matching the
            // nullability in Up.
            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.DiagnosisFile", b =>
                {
                    // ValueGeneratedOnAdd matches the autoincrement column: the database supplies
                    // Id on insert, so new entities leave it unset.
                    b.Property<int>("Id")
                                .ValueGeneratedOnAdd();

                    b.Property<string>("Brand");

                    b.Property<DateTime>("CollectedDate");

                    b.Property<int>("CollectedState");

                    b.Property<string>("DealerCode");

                    b.Property<DateTime>("DeletedDate");

                    b.Property<bool>("DeletedState");

                    b.Property<int>("DiagnosisFileType");

                    b.Property<string>("FileExtension");

                    b.Property<string>("Filename");

                    b.Property<string>("ModelList");

                    b.Property<string>("ModelRangeName");

                    b.Property<string>("OrderNumber");

                    b.Property<string>("OutletId");

                    b.Property<DateTime>("PrintedDate");

                    b.Property<int>("PrintedState");

                    b.Property<DateTime>("ReceivedDate");

                    b.Property<string>("RetailerId");

                    b.Property<int>("SaveTrigger");

                    b.Property<DateTime>("SavedDate");

                    b.Property<int>("SavedState");

                    b.Property<int>("SourceApplication");

                    b.Property<string>("SourcePath");

                    b.Property<DateTime>("UploadDate");

                    b.Property<int>("UploadState");

                    b.Property<int>("UploadTrigger");

                    b.Property<string>("UserInput");

                    b.Property<string>("VehicleId");

                    b.Property<string>("WorkingPath");

                    // The key and table name must match PK_DiagnosisFiles and the DiagnosisFiles
                    // table from Up.
                    b.HasKey("Id");

                    b.ToTable("DiagnosisFiles");
                });

            // Incident's table name is singular, unlike DiagnosisFiles, and ToTable below must
            // keep it that way to match Up.
            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Incident", b =>
                {
                    b.Property<int>("Id")
                                .ValueGeneratedOnAdd();

                    b.Property<int>("DiagnosisFileId");

                    b.Property<string>("FailureMessage");

                    b.Property<DateTime>("OccurredAt");

                    b.HasKey("Id");

                    // This matches IX_Incident_DiagnosisFileId created in Up.
                    b.HasIndex("DiagnosisFileId");

                    b.ToTable("Incident");
                });

            // The relationship sits in a second block for Incident, after both entities have been
            // declared, so both ends exist when it is configured. It names the navigations
            // DiagnosisFile and Incidents, and repeats the cascade delete set on the foreign key
            // in Up.
            modelBuilder.Entity("PdfCenter.Infrastructure.Database.DTO.Incident", b =>
                {
                    b.HasOne("PdfCenter.Infrastructure.Database.DTO.DiagnosisFile", "DiagnosisFile")
                                .WithMany("Incidents")
                                .HasForeignKey("DiagnosisFileId")
                                .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
