/*
 * Exposes an existing dictionary as a trinket space. The dictionary is held by reference, so later
 * changes to it show through Names, Contains and Read.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class ReadOnlyDictionaryTrinketSpace : ITrinketSpace
    {
        public ReadOnlyDictionaryTrinketSpace(IDictionary<string, Trinket> dict)
        {
            this.dict = dict;
        }

        private readonly IDictionary<string, Trinket> dict;

        public IEnumerable<string> Names
        {
            get { return dict.Keys; }
        }

        public bool Contains(string name)
        {
            return dict.ContainsKey(name);
        }

        public Trinket Read(string name)
        {
            // Reading a missing name goes to the dictionary indexer, which for a Dictionary throws
            // KeyNotFoundException.
            return dict[name];
        }
    }
}
