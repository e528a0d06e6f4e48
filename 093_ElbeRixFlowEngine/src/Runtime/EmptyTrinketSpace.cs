/*
 * A trinket space with no entries, shared through one static instance. `Names` is empty,
 * `Contains` and `TryRead` report false, and `Read` throws `KeyNotFoundException`.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class EmptyTrinketSpace : ITrinketSpace
    {
        private static readonly EmptyTrinketSpace _instance = new EmptyTrinketSpace();

        public static EmptyTrinketSpace Instance => _instance;

        public IEnumerable<string> Names => System.Linq.Enumerable.Empty<string>();

        public bool Contains(string name) => false;

        public ValueTask<Data.Trinket> Read(string name) => throw new KeyNotFoundException();

        public bool TryRead(string name, out ValueTask<Data.Trinket> task)
        {
            // A default task is returned together with false, so callers must check the result
            // before awaiting it.
            task = default;
            return false;
        }
    }
}
