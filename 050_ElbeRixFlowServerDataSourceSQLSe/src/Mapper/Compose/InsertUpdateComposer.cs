using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose
{
	/// <summary>
	/// Writes the insert and update statements of one table; their @ parameters are named after
	/// the record's properties, so Dapper binds them straight from the record.
	/// </summary>
	internal class InsertUpdateComposer
	{
		private TableMap Map { get; }

		public InsertUpdateComposer(TableMap map)
		{
			Map = map;
		}

		/// <summary>
		/// The identity column is left out, since the database fills it in.
		/// </summary>
		public string CreateInsert()
		{
			var columns = Map.Columns.Where(c => !(c.IsPK && c.IsAutoInc)).ToList();
			return $"INSERT INTO [{Map.TableName}] ({string.Join(", ", columns.Select(c => $"[{c.Name}]"))}) VALUES ({string.Join(", ", columns.Select(c => "@" + c.Name))})";
		}

		/// <summary>
		/// Returns the new identity value as the single row of the result.
		/// </summary>
		public string CreateInsertWithIdentity()
		{
			return CreateInsert() + "; SELECT CAST(SCOPE_IDENTITY() AS int)";
		}

		/// <summary>
		/// Updates the row with the record's key; a table made only of key columns sets them to
		/// themselves, so the count of matched rows still tells whether the row exists.
		/// </summary>
		public string CreateUpdate()
		{
			var setColumns = Map.Columns.Where(c => !c.IsPK).ToList();
			if (!setColumns.Any())
			{
				setColumns = Map.PKs.Where(c => !c.IsAutoInc).ToList();
			}
			var setters = string.Join(", ", setColumns.Select(c => $"[{c.Name}] = @{c.Name}"));
			var keys = string.Join(" AND ", Map.PKs.Select(c => $"[{c.Name}] = @{c.Name}"));
			return $"UPDATE [{Map.TableName}] SET {setters} WHERE {keys}";
		}
	}
}
