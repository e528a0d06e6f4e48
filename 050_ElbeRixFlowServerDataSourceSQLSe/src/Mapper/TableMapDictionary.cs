using System;
using System.Collections.Concurrent;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper
{
	/// <summary>
	/// Builds each record type's TableMap once; safe to share between connections and threads.
	/// </summary>
	internal class TableMapDictionary
	{
		private readonly ConcurrentDictionary<Type, TableMap> _maps = new ConcurrentDictionary<Type, TableMap>();

		public TableMap GetTableMap<T>()
		{
			return GetTableMap(typeof(T));
		}

		public TableMap GetTableMap(Type type)
		{
			return _maps.GetOrAdd(type, t => new TableMap(t));
		}
	}
}
