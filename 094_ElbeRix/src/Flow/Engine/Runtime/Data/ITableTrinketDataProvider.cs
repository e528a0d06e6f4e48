/*
 * Source of table rows: field names, cardinality, a reader, access by index where supported, and
 * the treasures it contains.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public interface ITableTrinketDataProvider
	{
		IEnumerable<string> FieldNames { get; }

		int GetCardinality();
		ITableTrinketReader GetReader();
		bool SupportsRandomAccess();
		IEnumerable<Trinket> TrinketsAt(int index);

		IEnumerable<Treasure> FindTreasures();
	}
}
