/*
 * A packable handle that names a stored item by its Guid. Pack writes only the identity into a
 * PackedTreasure, and the packing constructor rebuilds the handle from it; ToString gives the
 * short guid form.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class Treasure : ICanBePacked
    {
        public Treasure(Guid identity)
        {
            Identity = identity;
        }

        public Guid Identity { get; private set; }

        public override string ToString()
        {
            return Identity.ToShortGuid();
        }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedTreasure {Identity = Identity};
		}

		public Treasure(PackedTreasure packed, PackingContext packingContext)
			: this(packed.Identity) { }
	}
}
