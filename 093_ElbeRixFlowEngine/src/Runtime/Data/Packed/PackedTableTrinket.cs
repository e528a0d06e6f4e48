/*
 * Packed table trinket, holding only its data provider as a nested container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.Packed
{
    public class PackedTableTrinket : PackingContainer
    {
        public PackingContainer DataProvider { get; set; }
    }
}
