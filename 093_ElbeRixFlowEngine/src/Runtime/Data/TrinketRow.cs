/*
 * Holds one row of trinket columns and supports value equality, hashing and packing. Equality
 * needs the same column count and pairwise Equals in order; the hash combines each column's
 * GetHashCode. Pack and the packed-row constructor convert the columns through Packer and Unpacker
 * with a packing context.
 */
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public sealed class TrinketRow : ICanBePacked, ITypeConvertable
	{
		/// <summary>
		/// The array is kept by reference, so later changes made by the caller show in the row.
		/// </summary>
		public TrinketRow(Trinket[] trinkets)
		{
			Columns = trinkets;
		}

		public TrinketRow(System.Collections.Generic.IEnumerable<Trinket> trinkets)
		{
			Columns = trinkets.ToArray();
		}

		public Trinket[] Columns { get; private set; }

		public override int GetHashCode()
		{
			return HashHelper.CombineHashCodes(Columns.Select(c => c.GetHashCode()));
		}

		public override bool Equals(object obj)
		{
			return obj is TrinketRow row
				&& row.Columns.Length == Columns.Length
				&& row.Columns.SequenceEqual(Columns);
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedTrinketRow()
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
