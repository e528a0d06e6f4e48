/*
 * Presents a sequence of records as a forward-only table reader over a fixed field list. Read
 * advances to the next record, and the indexers and Trinkets then read fields from that current
 * record. Read must return true before any field is read.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class RecordTrinketEnumerableReader : ITableTrinketReader
	{
		private IEnumerator<RecordTrinket> enumerator;
		private readonly List<string> fields;

		public static RecordTrinketEnumerableReader Single(RecordTrinket trinket)
		{
			// Uses the record's own keys as the column list.
			return new RecordTrinketEnumerableReader(Enumerable.Repeat(trinket, 1), trinket.Keys);
		}

		public RecordTrinketEnumerableReader(IEnumerable<RecordTrinket> trinkets, IEnumerable<string> fields)
		{
			enumerator = trinkets.GetEnumerator();
			this.fields = fields.ToList();
		}

		public Trinket this[int index]
		{
			// The column index maps through the field list, so index 1 with fields [x, y] reads
			// field y.
			get { return enumerator.Current[fields[index]]; }
		}

		public Trinket this[string fieldName]
		{
			get { return enumerator.Current[fieldName]; }
		}

		public IEnumerable<Trinket> Trinkets
		{
			// Yields values in field-list order and reads the current row lazily, when the result
			// is enumerated.
			get { return fields.Select(f => this[f]); }
		}

		public void Dispose()
		{
			if (enumerator != null)
			{
				// Nulling the enumerator makes repeated Dispose calls do nothing.
				enumerator.Dispose();
				enumerator = null;
			}
		}

		public ValueTask<bool> Read()
		{
			return new ValueTask<bool>(enumerator.MoveNext());
		}
	}
}
