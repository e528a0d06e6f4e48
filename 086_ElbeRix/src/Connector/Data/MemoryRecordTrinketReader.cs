/*
 * Reads rows of trinkets held in memory one at a time, forward only. Read advances to the next row
 * and reports whether one exists. The indexers and Trinkets read the current row, so they need a
 * successful Read first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	public class MemoryRecordTrinketReader : IRecordTrinketReader, IDisposable
	{
		private readonly RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow[] trinkets;
		private readonly List<string> fields;
		private readonly IEnumerator<RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow> enumerator;

		public MemoryRecordTrinketReader(IEnumerable<string> fields, IEnumerable<RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow> trinkets)
		{
			if (trinkets == null)
			{
				throw new ArgumentNullException("trinkets");
			}

			this.fields = fields.ToList();
            this.trinkets = trinkets.ToArray();
			enumerator = trinkets.GetEnumerator();
		}

		public bool Read()
		{
			return enumerator.MoveNext();
		}

		public Trinket this[string fieldName]
		{
			// Looks the column up by its position in fields; a name not in fields gives index -1.
			get { return enumerator.Current.Columns[fields.IndexOf(fieldName)]; }
		}

		public Trinket this[int index]
		{
			get { return enumerator.Current.Columns[index]; }
		}

		public IEnumerable<Trinket> Trinkets
		{
			get { return enumerator.Current.Columns; }
		}

		public void Dispose()
		{
		}
	}
}
