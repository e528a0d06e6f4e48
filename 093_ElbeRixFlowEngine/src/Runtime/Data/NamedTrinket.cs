/*
 * Pairs a non-empty name with a non-null Trinket and converts the pair to and from a
 * PackedNamedTrinket, packing the trinket through the shared PackingContext. The packed-form
 * constructor takes the name and trinket as they come, without the checks the public constructor
 * makes.
 */
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NamedTrinket : ICanBePacked, ITypeConvertable {
        public NamedTrinket(string name, Trinket trinket) {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException("Argument 'name' must not be null or empty.");
            }
            Name = name;
            Trinket = trinket ?? throw new ArgumentNullException(nameof(trinket));
        }

        public string Name { get; private set; }
        public Trinket Trinket { get; private set; }

        public PackingContainer Pack(PackingContext packingContext) {
            return new PackedNamedTrinket {
                Name = Name,
                Trinket = packingContext.Pack((ICanBePacked)Trinket),
            };
        }

        public NamedTrinket(PackedNamedTrinket packed, PackingContext context) {
            Name = packed.Name;
            Trinket = context.Unpack<Trinket>(packed.Trinket);
        }
    }
}
