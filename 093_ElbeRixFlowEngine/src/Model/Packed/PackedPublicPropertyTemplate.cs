/*
 * Packed public property template, pairing a property name with a path string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPublicPropertyTemplate : PackingContainer
    {
        public PackedString Name { get; set; }

        public PackedString Path { get; set; }
    }
}
