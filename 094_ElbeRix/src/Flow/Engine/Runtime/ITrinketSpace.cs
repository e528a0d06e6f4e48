/*
 * Lookup of trinkets by name: Contains tests for a name, Read fetches a trinket, and Names lists
 * all names.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface ITrinketSpace
    {
        bool Contains(string name);
        Trinket Read(string name);
        IEnumerable<string> Names { get; }
    }
}
