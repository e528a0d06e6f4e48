/*
 * Trinket space that can also store a Trinket under a name, synchronously.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IMutableTrinketSpace : ITrinketSpace
    {
        void Write(string name, Trinket trinket);
    }
}
