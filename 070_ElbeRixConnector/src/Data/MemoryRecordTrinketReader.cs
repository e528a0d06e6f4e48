/*
 * Reads rows of column trinkets forward-only from memory and exposes the current row's columns by
 * index or by field name. Read must return true before any indexer is used, and a name maps to a
 * column position through its order in the fields list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace ElbeRix.Connector.Data
{
	[ Serializable ]
	public class MemoryRecordTrinketReader : IRecordTrinketReader, IDisposable
	{
        readonly List<string> fields;
		readonly IEnumerator<RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow> enumerator;
        readonly RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow[] trinkets;
		
		public MemoryRecordTrinketReader( IEnumerable<string> fields, IEnumerable<RecordSetTrinket.SerializableRecordSetTrinketProvider.TrinketRow> trinkets )
		{
			if ( trinkets == null )
			{
				throw new ArgumentNullException( "trinkets" );
			}

            this.fields = fields.ToList();
            this.trinkets = trinkets.ToArray();
            enumerator = trinkets.GetEnumerator();
		}

		public bool Read()
		{
			return enumerator.MoveNext();
		}

		public Trinket this[ string fieldName ]
		{
			// A name's position in fields is its column index; for example, with fields a, b and
			// c, the name b reads Columns[1].
			get { return enumerator.Current.Columns[ fields.IndexOf( fieldName ) ]; }
		}

		public Trinket this[ int index ]
		{
			get { return enumerator.Current.Columns[ index ]; }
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
