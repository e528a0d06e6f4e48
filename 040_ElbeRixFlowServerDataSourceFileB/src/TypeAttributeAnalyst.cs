/*
 * Adapts the Crud attributes to BorrowedSqlite's ITypeAttributeAnalyst, answering questions about
 * table names, primary keys, auto-increment and indices by reflection, with inherited attributes
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Server.DataSource.Crud;
using IndexedAttribute = BorrowedSqlite.IndexedAttribute;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
	/// <summary>
	/// This maps the attributes from ElbeRix.Flow.Server.DataSource.Crud onto what the
	/// BorrowedSqlite layer expects.
	/// </summary>
	internal class TypeAttributeAnalyst:BorrowedSqlite.ITypeAttributeAnalyst
	{
		public IEnumerable<IndexedAttribute> GetIndices(PropertyInfo property)
		{
			var attributes = property.GetCustomAttributes(typeof(ElbeRix.Flow.Server.DataSource.Crud.IndexedAttribute), true);

			// Yields one default IndexedAttribute for each Crud Indexed attribute found, so no
			// settings from the source attribute are carried over.
			return attributes.Select(attr => new IndexedAttribute());
		}

		public string GetTableName(Type type)
		{
			var tableAttributes = type.GetCustomAttribute<TableAttribute>();
			// Without a TableAttribute, or when its Name is null, the type's own name is used, so
			// class Order maps to table Order.
			return tableAttributes?.Name ?? type.Name;
		}

		public bool IsAutoInc(PropertyInfo property)
		{
			var attributes = property.GetCustomAttributes(typeof(ElbeRix.Flow.Server.DataSource.Crud.AutoIncrementAttribute), true);

			return attributes.Any();
		}

		public bool IsPK(PropertyInfo property)
		{
			var attributes = property.GetCustomAttributes(typeof(ElbeRix.Flow.Server.DataSource.Crud.PrimaryKeyAttribute), true);
			return attributes.Any();
		}
	}
}
