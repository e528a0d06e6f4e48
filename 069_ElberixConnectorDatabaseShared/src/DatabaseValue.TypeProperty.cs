/*
 * Pairs a database result value with the type reported for it.
 */
using System;

namespace Elberix.Connector.Database.Shared
{
	public class DatabaseValue
	{
		public object Value { get; }
		public Type Type { get; }

		public DatabaseValue(object value, Type type)
		{
			Value = value;
			Type = type;
		}
	}
}
