using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace PdfCenter.Infrastructure.Database.Migrations
{
	[GeneratedCode("EntityFramework.Migrations", "6.4.4")]
	public sealed class InitialEF6ForExistingDatabase : DbMigration, IMigrationMetadata
	{
		private readonly ResourceManager Resources = new ResourceManager(typeof(InitialEF6ForExistingDatabase));  

		string IMigrationMetadata.Id
		{
			get { return  "202305151441343_InitialEF6_ForExistingDatabase"; }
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
		}
		
		public override void Down()
		{
		}
	}
}
