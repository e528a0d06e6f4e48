/*
 * Packed form of a nil trinket; it carries no fields.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedNilTrinket : PackingContainer
    {
    }
}
