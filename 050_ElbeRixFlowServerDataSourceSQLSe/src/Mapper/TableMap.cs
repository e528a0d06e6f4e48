using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper
{
	/// <summary>
	/// The table a record type is stored in: its name from TableAttribute (else the type name)
	/// and one column per public read-write property, in declaration order.
	/// </summary>
	internal class TableMap
	{
		public TableMap(Type type)
		{
			TableName = type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name;
			Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
				.Select(p => new ColumnMap(p))
				.ToList();
			PKs = Columns.Where(c => c.IsPK).ToList();
			AutoIncProperty = Columns.FirstOrDefault(c => c.IsPK && c.IsAutoInc)?.Property;
		}

		public string TableName { get; }
		public IReadOnlyList<ColumnMap> Columns { get; }
		public IReadOnlyList<ColumnMap> PKs { get; }

		/// <summary>
		/// The identity key property, which the database fills in on insert; null when the table
		/// has none.
		/// </summary>
		public PropertyInfo AutoIncProperty { get; }
		public bool HasAutoIncPK => AutoIncProperty != null;
	}
}
