/*
 * Presents an inner provider's rows reshaped by a mapping function, with field names fixed by a
 * given order. Each GetReader call opens an inner reader and derives a scope object from it once.
 * It then wraps the inner reader in a MappedReader whose callback passes that scope to RowMapper
 * for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	internal class MappedTableTrinketDataProvider<TScope> : SecondaryTableTrinketDataProvider
	{
		public MappedTableTrinketDataProvider(ITableTrinketDataProvider inner, Func<ITableTrinketReader, TScope> scopeFunc, Func<TScope, RecordTrinket> rowMapper, IEnumerable<string> fieldOrder)
			: base(inner)
		{
			ScopeFunc = scopeFunc;
			RowMapper = rowMapper;
			FieldOrder = fieldOrder.ToList();
		}
		public Func<ITableTrinketReader, TScope> ScopeFunc { get; private set; }
		public Func<TScope, RecordTrinket> RowMapper { get; private set; }

		public IReadOnlyList<string> FieldOrder { get; private set; }

		public override IEnumerable<string> FieldNames
		{
			get { return FieldOrder; }
		}

		/// <summary>
		/// Rows can only be reached by reading them in sequence.
		/// </summary>
		public override bool SupportsRandomAccess()
		{
			return false;
		}

		public override int GetDepth()
		{
			// A provider placed directly over a non-secondary provider has depth 1; a mapped
			// provider over another mapped provider has depth 2.
			if (!(Inner is SecondaryTableTrinketDataProvider provider))
			{
				return 1;
			}

			return provider.GetDepth() + 1;
		}

		public override async ValueTask<ITableTrinketReader> GetReader()
		{
			var inner = await base.GetReader();
			// The scope is computed once per reader and shared by the mapper calls for all of that
			// reader's rows.
			var scope = ScopeFunc(inner);
			return new MappedReader(inner, () => this.RowMapper(scope), FieldOrder);
		}
	}
}
