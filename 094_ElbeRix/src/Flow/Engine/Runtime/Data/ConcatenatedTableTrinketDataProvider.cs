/*
 * Presents two table providers as one table, with the left rows first and the right rows after.
 * Cardinality adds both counts, and row index lookups are split at the left count. The reader
 * switches from the left reader to the right reader once the left runs out. The right reader is
 * wrapped in a ReorderedReader given the left's field names, so both halves are read under the
 * left table's field list, which the base class also reports.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	// This is the type of table resulting from a concatenation of two tables.
	internal class ConcatenatedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
	{
		ITableTrinketDataProvider _left;
		ITableTrinketDataProvider _right;

		/// <summary>
		/// The base wrapper gets the left provider, so the inherited FieldNames, and any other
		/// member not overridden here, come from the left table.
		/// </summary>
		public ConcatenatedTableTrinketDataProvider( ITableTrinketDataProvider left, ITableTrinketDataProvider right ) : base( left )
		{
			this._left = left;
			this._right = right;
		}

		/// <summary>
		/// Joins two readers as they are; unlike GetReader, this does not wrap the right reader
		/// with the left field names.
		/// </summary>
		public static ITableTrinketReader CreateConcatenatedReader( ITableTrinketReader left, ITableTrinketReader right )
		{
			return new ConcatenatedTableTrinketReader( left, right );
		}

		public override IEnumerable<Treasure> FindTreasures()
		{
			return _left.FindTreasures().Concat( _right.FindTreasures() );
		}

		/// <summary>
		/// Random access is possible only if both halves allow it.
		/// </summary>
		public override bool SupportsRandomAccess()
		{
			return _left.SupportsRandomAccess() && _right.SupportsRandomAccess();
		}

		/// <summary>
		/// Indexes past the left rows shift into the right table: with 3 left rows, index 4 becomes
		/// right index 1.
		/// </summary>
		public override IEnumerable<Trinket> TrinketsAt( int index )
		{
			int leftCardinality = _left.GetCardinality();
			if (index < leftCardinality)
			{
				return _left.TrinketsAt( index );
			}
			else
			{
				return _right.TrinketsAt( index - leftCardinality );
			}
		}

		public override int GetCardinality()
		{
			return _left.GetCardinality() + _right.GetCardinality();
		}

		public override ITableTrinketReader GetReader()
		{
			return new ConcatenatedTableTrinketReader( this );
		}

		protected ITableTrinketReader GetLeftReader()
		{
			return _left.GetReader();
		}

		protected ITableTrinketReader GetRightReader()
		{
			return 
				new ReorderedReader(
					_right.GetReader(),
				_left.FieldNames );
		}

		private class ConcatenatedTableTrinketReader : ITableTrinketReader
		{
			bool _isLeft;
			ITableTrinketReader _leftReader;
			ITableTrinketReader _rightReader;

			public ConcatenatedTableTrinketReader( ITableTrinketReader leftReader, ITableTrinketReader rightReader )
			{
				_isLeft = true;
				_leftReader = leftReader;
				_rightReader = rightReader;
			}

			public ConcatenatedTableTrinketReader( ConcatenatedTableTrinketDataProvider provider )
				: this( provider.GetLeftReader(), provider.GetRightReader() )
			{
			}

			private ITableTrinketReader Current
			{
				get
				{
					return _isLeft ? _leftReader : _rightReader;
				}
			}

			#region ITableTrinketReader Members

			public Trinket this[ string fieldName ]
			{
				get { return Current[fieldName]; }
			}

			public Trinket this[ int index ]
			{
				get { return Current[index]; }
			}

			public IEnumerable<Trinket> Trinkets
			{
				get { return Current.Trinkets; }
			}

			#endregion

			#region IDataReader Members

			/// <summary>
			/// Disposes both readers, even if the right one was never read.
			/// </summary>
			public void Dispose()
			{
				_leftReader.Dispose();
				_rightReader.Dispose();
			}

			/// <summary>
			/// When the left reader first returns false, the reader switches to the right and reads
			/// its first row in the same call. _isLeft never turns back, so later calls go only to
			/// the right reader.
			/// </summary>
			public bool Read()
			{
				var ret = Current.Read();
				if ( _isLeft && !ret )
				{
					_isLeft = false;
					ret = Current.Read();
				}
				return ret;
			}

			#endregion
		}
	}
}
