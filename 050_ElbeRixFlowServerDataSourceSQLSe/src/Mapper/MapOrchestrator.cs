using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper
{
	/// <summary>
	/// Writes the T-SQL that creates, extends and drops the table of a record type.
	/// </summary>
	internal class MapOrchestrator
	{
		/// <summary>
		/// Creates the table when it is missing, else adds the columns it lacks (as NULL columns,
		/// so existing rows stay valid). Only the create branch affects a row (in a table
		/// variable), so executing the batch reports 1 for a new table and no rows otherwise.
		/// </summary>
		public string MapTable(TableMap map)
		{
			var columns = map.Columns.Select(c => $"[{c.Name}] {c.SqlType}"
				+ (c.IsPK && c.IsAutoInc ? " IDENTITY(1,1)" : "")
				+ (c.IsPK ? " NOT NULL" : " NULL"));
			if (map.PKs.Any())
			{
				columns = columns.Concat(new[] { $"CONSTRAINT [PK_{map.TableName}] PRIMARY KEY ({string.Join(", ", map.PKs.Select(c => $"[{c.Name}]"))})" });
			}

			var addColumns = map.Columns.Select(c =>
				$"IF COL_LENGTH(N'[{map.TableName}]', N'{c.Name}') IS NULL ALTER TABLE [{map.TableName}] ADD [{c.Name}] {c.SqlType} NULL;");

			return $@"IF OBJECT_ID(N'[{map.TableName}]', N'U') IS NULL
BEGIN
	CREATE TABLE [{map.TableName}] ({string.Join(", ", columns)});
	DECLARE @created TABLE (Created bit);
	INSERT INTO @created VALUES (1);
END
ELSE
BEGIN
	{string.Join("\n\t", addColumns)}
END";
		}

		/// <summary>
		/// One non-unique index per indexed column, named IX_table_column.
		/// </summary>
		public IEnumerable<string> MapIndex(TableMap map)
		{
			return map.Columns.Where(c => c.IsIndexed)
				.Select(c => $"CREATE INDEX [IX_{map.TableName}_{c.Name}] ON [{map.TableName}] ([{c.Name}])");
		}

		public string DropTable(string tableName)
		{
			return $"IF OBJECT_ID(N'[{tableName}]', N'U') IS NOT NULL DROP TABLE [{tableName}]";
		}
	}
}
