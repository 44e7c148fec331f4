namespace PdfCenter.Infrastructure.Database.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class NewTable_DatabaseVersion : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(NewTable_DatabaseVersion));
        
        string IMigrationMetadata.Id
        {
            get { return "202306211105150_NewTable_DatabaseVersion"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.DatabaseVersion",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UpdatedAt = c.DateTime(nullable: false),
                        Version = c.String(nullable: false, maxLength: 2147483647),
                    })
            .PrimaryKey(t => t.Id);
            Sql("INSERT INTO DatabaseVersion (Version, UpdatedAt) VALUES ('1.14.0.0', '2023-06-15 12:34:50')");
        }
        
        public override void Down()
        {
        }
    }
}
