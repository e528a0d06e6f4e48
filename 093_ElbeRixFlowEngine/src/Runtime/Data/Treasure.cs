using System;
using Client.Glossary;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// Handle to one stored blob, identified only by its id; packing keeps just that id, so two
    /// handles with the same id refer to the same blob.
    /// </summary>
    public class Treasure : ICanBePacked, ITypeConvertable
    {
        public Treasure(TreasureId identity)
        {
            Identity = identity;
        }

        public TreasureId Identity { get; private set; }

        public override string ToString()
        {
            return Identity.Value.ToShortGuid();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedTreasure { Identity = Identity.Value.ToString() };
        }

        /// <summary>
        /// Restores the handle from its packed form; the context is not used.
        /// </summary>
        public Treasure(PackedTreasure packed, PackingContext packingContext) : this(new TreasureId(Guid.Parse(packed.Identity))) { }
    }
}
