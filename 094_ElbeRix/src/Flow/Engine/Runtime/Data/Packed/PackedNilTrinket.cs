/*
 * Empty marker written when packing the nil record; it carries no data.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed {
    public class PackedNilTrinket : PackingContainer { }
}
