/*
 * Exposes a read-only dictionary of trinkets as a trinket space. It keeps the given dictionary
 * itself, not a copy, so changes made through another reference show up here.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Data;

    public class ReadOnlyDictionaryTrinketSpace : ITrinketSpace
    {
        private readonly IReadOnlyDictionary<string, Trinket> dict;

        public ReadOnlyDictionaryTrinketSpace(IReadOnlyDictionary<string, Trinket> dict)
        {
            this.dict = dict;
        }

        public IEnumerable<string> Names => this.dict.Keys;

        public bool Contains(string name) => this.dict.ContainsKey(name);

        /// <summary>
        /// A missing name throws KeyNotFoundException from the indexer. Use TryRead to test first.
        /// </summary>
        public ValueTask<Trinket> Read(string name) => new ValueTask<Trinket>(this.dict[name]);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            task = default;
            if (this.dict.TryGetValue(name, out var value))
            {
                task = new ValueTask<Trinket>(value);
                return true;
            }

            return false;
        }
    }
}
