/*
 * Hands out each field of an IDataReader's current row as a Trinket; callers advance with Read,
 * then index fields by name or by position in the stored field order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ElbeRix.Connector.Data.RecordSet
{
	public class DataTableTrinketReader : IRecordTrinketReader, IDisposable
	{
		private IDataReader reader;

		private readonly string[] fieldOrder;

		public DataTableTrinketReader(IDataReader reader, IEnumerable<String> fieldOrder)
		{
			this.reader = reader;
			this.fieldOrder = fieldOrder.ToArray();
		}

		public bool Read()
		{
			return reader.Read();
		}

		public Trinket this[string fieldName]
		{
			get { return this[GetOrdinal(fieldName)]; }
		}

		public Trinket this[int index]
		{
			// The position selects a column name from fieldOrder, and the value is looked up by
			// that name.
			get { return SimpleTrinket.ConvertToTrinket(reader[fieldOrder[index]]); }
		}

		public IEnumerable<Trinket> Trinkets
		{
			// Lazy: values are read only when enumerated, from whatever row is current then.
			get { return fieldOrder.Select(f => this[f]); }
		}

		protected void Dispose(bool isDisposing)
		{
			if (isDisposing && reader != null)
			{
				reader.Close();
				reader.Dispose();
				// Clearing the field makes a second Dispose do nothing.
				reader = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private int GetOrdinal(string fieldName)
		{
			return reader.GetOrdinal(fieldName);
		}
	}
}
