/*
 * Returns null instead of DBNull for a null column, otherwise the reader's value as is.
 */
using System;
using System.Data;

namespace Elberix.Connector.Database.Shared
{
	public static class OracleReaderEx
	{
		public static Object GetDecimalSafeValue(this IDataReader reader, int index)
		{
			return reader.IsDBNull(index) ? null : reader.GetValue(index);
		}
	}
}
