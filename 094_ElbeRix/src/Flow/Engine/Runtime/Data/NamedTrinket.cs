/*
 * Pairs a non-empty name with a non-null trinket. Packing stores the name as it is and packs the
 * trinket through the context; unpacking reverses this.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NamedTrinket : ICanBePacked {
        public NamedTrinket(String name, Trinket trinket) {
            if (String.IsNullOrEmpty(name)) throw new ArgumentException("Argument 'name' must not be null or empty.");
            if (trinket == null) throw new ArgumentNullException("trinket");
            Name = name;
            Trinket = trinket;
        }

        public String Name { get; private set; }
        public Trinket Trinket { get; private set; }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedNamedTrinket {Name = Name, Trinket = packingContext.Pack(Trinket)};
        }

        /// <summary>
        /// Unlike the public constructor, this one runs no name or null checks and takes whatever
        /// the packed form holds.
        /// </summary>
        public NamedTrinket(PackedNamedTrinket packed, PackingContext context) {
            Name = packed.Name;
            Trinket = context.Unpack<Trinket>(packed.Trinket);
        }
    }
}
