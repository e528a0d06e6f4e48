/*
 * Wraps a table reader so that each row appears as a record built by a mapping callback. The
 * record is built lazily, at most once per row, and cached until the next Read. Positional access
 * turns an index into a field name through the field order, then looks that name up on the mapped
 * record. Fields can only be read after a Read has returned true, and once Read returns false
 * every access throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	internal class MappedReader : TableReaderAdapter
	{
		public MappedReader(ITableTrinketReader inner, Func<RecordTrinket> rowMapper, IEnumerable<string> fieldOrder)
			: base(inner)
		{
			RowMapper = rowMapper;
			// Maps each position to its field name, for example ["A","B"] gives {0:"A", 1:"B"}.
			Ordinals = (from x in fieldOrder.Select((f, i) => new { Field = f, Index = i })
						select x).ToDictionary(x => x.Index, x => x.Field);
		}

		public override async ValueTask<bool> Read()
		{
			if (await base.Read())
			{
				this._hasRead = true;
				// Clearing the cache makes the mapper run again for the new row instead of
				// returning the previous row's record.
				_record = null;
				return true;
			}
			// This flag is never reset, so the reader cannot be reused after it reaches the end.
			this._hasFinished = true;
			return false;
		}

		RecordTrinket LazyCurrent()
		{
			if (!_hasRead)
				throw new InvalidOperationException("Cannot access the reader before the first Read() operation.");
			if (_hasFinished)
				throw new InvalidOperationException("The reader can no longer be accessed.");
			if (this._record == null)
				this._record = RowMapper();
			return this._record;
		}

		private RecordTrinket _record;
		private bool _hasRead, _hasFinished;

		private Func<RecordTrinket> RowMapper { get; set; }
		private Dictionary<int, string> Ordinals { get; set; }

		public override IEnumerable<Trinket> Trinkets
		{
			get
			{
				// The sequence is lazy: each element reads whatever row is current when it is
				// enumerated, not when Trinkets was called.
				return Enumerable.Range(0, Ordinals.Count).Select(i => this[i]);
			}
		}

		public override Trinket this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws KeyNotFoundException from the dictionary.
				return this[Ordinals[index]];
			}
		}

		public override Trinket this[string fieldName]
		{
			get
			{
				return LazyCurrent()[fieldName];
			}
		}
	}
}
