/*
 * Turns packable objects into packing containers one at a time, as a dictionary built by position,
 * or as a list. Each object packs itself with the shared context.
 */
namespace ElbeRix.Framework.Serialization
{
    using System.Linq;

    public static class Packer
    {
        public static PackingContainer Pack(ICanBePacked unpacked, PackingContext packingContext)
        {
            if (unpacked == null) return null;

            var packed = unpacked.Pack(packingContext);
            // Set after the object packs itself, so it replaces any type name the object's own
            // Pack stored.
            packed.UnpackedTypeName = unpacked.GetType().FullName;

            return packed;
        }

        public static PackedDictionary PackDictionary(this System.Collections.Generic.IEnumerable<string> keys, System.Collections.Generic.IEnumerable<ICanBePacked> values, PackingContext packingContext)
        {
            // Keys and values pair by position and stop at the shorter sequence; a repeated key
            // makes ToDictionary throw, and a null value maps to a null container.
            return new PackedDictionary(keys.Zip(values, (k, v) => new { Key = k, Value = v }).ToDictionary(p => p.Key, p => Packer.Pack(p.Value, packingContext)));
        }

        public static PackedList PackMany(this System.Collections.Generic.IEnumerable<ICanBePacked> unpacked, PackingContext packingContext)
        {
            return new PackedList(PackManyImpl(unpacked, packingContext));
        }

        private static System.Collections.Generic.IEnumerable<PackingContainer> PackManyImpl(System.Collections.Generic.IEnumerable<ICanBePacked> unpacked, PackingContext packingContext)
        { 
            foreach (var unp in unpacked)
                yield return Packer.Pack(unp, packingContext);

        }
    }
}
