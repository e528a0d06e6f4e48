/*
 * Holds one row of trinket values as an array and packs each column, restoring them in the same
 * order with the same packing context.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketRow : ICanBePacked
	{
		public TrinketRow(IEnumerable<Trinket> trinkets)
		{
			// Materializes the sequence, so later changes to the source sequence do not change the
			// row.
			Columns = trinkets.ToArray();
		}

		public Trinket[] Columns { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedTrinketRow
			{
				Columns = Packer.PackMany(Columns.Cast<ICanBePacked>(), packingContext)
			};
		}

		public TrinketRow(PackedTrinketRow packed, PackingContext packingContext)
		{
			Columns = Unpacker.UnpackMany<Trinket>(packed.Columns, packingContext).ToArray();
		}
	}
}
