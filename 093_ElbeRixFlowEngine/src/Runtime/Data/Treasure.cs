using System;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// Handle to one stored blob, identified only by its Guid; packing keeps just that Guid, so two
    /// handles with the same Guid refer to the same blob.
    /// </summary>
    public class Treasure : ICanBePacked, ITypeConvertable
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
            return new PackedTreasure { Identity = Identity };
        }

        /// <summary>
        /// Restores the handle from its packed form; the context is not used.
        /// </summary>
        public Treasure(PackedTreasure packed, PackingContext packingContext) : this(packed.Identity) { }
    }
}
