/*
 * Wraps a provider and yields only the rows for which a predicate holds. Each new reader gets its
 * own scope built from that reader, and the predicate runs on that scope after every row move. For
 * that reason the row count can only be found by reading.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data.Server;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	internal class FilteredTableTrinketDataProvider<T> : SecondaryTableTrinketDataProvider
	{
		readonly Func<ITableTrinketReader, T> _scopeFunc;
		readonly Func<T, bool> _predicate;

		public FilteredTableTrinketDataProvider( ITableTrinketDataProvider inner, Func<ITableTrinketReader,T> scopeFunc, Func<T,bool> predicate ) : base(inner)
		{
			_scopeFunc = scopeFunc;
			_predicate = predicate;
		}

		/// <summary>
		/// The scope is built once from the fresh reader, before any row is read. It must therefore
		/// read the reader's current row when the predicate runs, rather than copy values at this
		/// point.
		/// </summary>
		public override ITableTrinketReader GetReader()
		{
			var ori = base.GetReader();
			T scope = _scopeFunc( ori );

			Func<bool> s = () => _predicate( scope );

			return new FilteredReader( ori, s );
		}

		/// <summary>
		/// Counts with a full filtered pass, since the number of matching rows cannot be known
		/// without reading them.
		/// </summary>
		public override int GetCardinality()
		{
			int retVal = 0;
			using (var reader = GetReader())
			{
				while (reader.Read())
				{
					retVal++;
				}
			}

			return retVal;
		}

		class FilteredReader : TableReaderAdapter
		{
			private readonly Func<bool> _predicate;

			public FilteredReader( ITableTrinketReader reader, Func<bool> predicate ) : base( reader ) 
			{
				_predicate = predicate;
			}

			/// <summary>
			/// Skips rows until one matches, and returns false once the inner reader is exhausted.
			/// </summary>
			public override bool Read()
			{
				while (base.Read())
				{
					if (_predicate())
					{
						return true;
					}
				}
				return false;
			}
		}
	}

}
