/*
 * Internal trinket space that also lets callers write a trinket under a name.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    internal interface IMutableTrinketSpace : ITrinketSpace
    {
        void Write(string name, Trinket trinket);
    }
}
