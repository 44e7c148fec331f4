// Stand-in for System.Data.SQLite.EF6.Migrations.SQLiteMigrationSqlGenerator: writes SQLite SQL for the operations
// the migrations here produce (create table, SQL statements, EF6 history-table inserts).
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;

namespace System.Data.SQLite.EF6.Migrations
{
    public class SQLiteMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            foreach (var operation in migrationOperations)
            {
                switch (operation)
                {
                    case CreateTableOperation create:
                        yield return Statement(CreateTable(create));
                        break;
                    case SqlOperation sql:
                        yield return Statement(sql.Sql, sql.SuppressTransaction);
                        break;
                    case HistoryOperation history:
                        foreach (var tree in history.CommandTrees)
                            yield return Statement(Insert(tree as DbInsertCommandTree ?? throw new NotSupportedException(tree.CommandTreeKind.ToString())));
                        break;
                    default:
                        // Any other operation, such as dropping a table or creating an index,
                        // throws here, unlike the System.Data.SQLite.EF6.Migrations package's
                        // generator, which turns more operation kinds into SQL.
                        throw new NotSupportedException($"Migration operation '{operation.GetType().Name}' is not supported by the SQLite generator.");
                }
            }
        }

        private static MigrationStatement Statement(string sql, bool suppressTransaction = false) =>
            new MigrationStatement { Sql = sql, SuppressTransaction = suppressTransaction, BatchTerminator = ";" };

        private static string Name(string name) => "\"" + name.Substring(name.LastIndexOf('.') + 1) + "\"";

        private static string CreateTable(CreateTableOperation create)
        {
            var key = create.PrimaryKey?.Columns ?? new List<string>();
            var identityKey = key.Count == 1 && create.Columns.Any(c => c.Name == key[0] && c.IsIdentity);
            var parts = create.Columns.Select(c => identityKey && c.Name == key[0]
                ? $"{Name(c.Name)} INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT"
                : $"{Name(c.Name)} {c.StoreType ?? StoreType(c.Type)}{(c.IsNullable == false ? " NOT NULL" : "")}{Default(c)}").ToList();
            if (key.Count > 0 && !identityKey)
                parts.Add($"PRIMARY KEY ({string.Join(", ", key.Select(Name))})");
            return $"CREATE TABLE {Name(create.Name)} ({string.Join(", ", parts)})";
        }

        private static string Default(ColumnModel column) =>
            column.DefaultValueSql != null ? " DEFAULT (" + column.DefaultValueSql + ")" : column.DefaultValue != null ? " DEFAULT " + Literal(column.DefaultValue) : "";

        private static string StoreType(PrimitiveTypeKind type) => type switch
        {
            PrimitiveTypeKind.Boolean => "bit",
            PrimitiveTypeKind.Byte or PrimitiveTypeKind.SByte or PrimitiveTypeKind.Int16 or PrimitiveTypeKind.Int32 or PrimitiveTypeKind.Int64 => "INTEGER",
            PrimitiveTypeKind.DateTime or PrimitiveTypeKind.DateTimeOffset => "datetime",
            PrimitiveTypeKind.Binary => "BLOB",
            PrimitiveTypeKind.Double or PrimitiveTypeKind.Single => "REAL",
            PrimitiveTypeKind.Decimal => "decimal",
            PrimitiveTypeKind.Guid => "uniqueidentifier",
            _ => "TEXT"
        };

        private static string Insert(DbInsertCommandTree tree)
        {
            var set = ((DbScanExpression)tree.Target.Expression).Target;
            var clauses = tree.SetClauses.Cast<DbSetClause>().ToList();
            var columns = clauses.Select(c => Name(((DbPropertyExpression)c.Property).Property.Name));
            var values = clauses.Select(c => Literal(((DbConstantExpression)c.Value).Value));
            return $"INSERT INTO {Name(set.Table ?? set.Name)} ({string.Join(", ", columns)}) VALUES ({string.Join(", ", values)})";
        }

        private static string Literal(object value) => value switch
        {
            null => "NULL",
            string text => "'" + text.Replace("'", "''") + "'",
            byte[] bytes => "X'" + string.Concat(bytes.Select(b => b.ToString("X2"))) + "'",
            bool flag => flag ? "1" : "0",
            DateTime date => "'" + date.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "'",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };
    }
}
