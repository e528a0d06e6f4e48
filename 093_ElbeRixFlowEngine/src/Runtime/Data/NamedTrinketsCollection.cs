/*
 * Read-only lookup of trinkets by name, built once from NamedTrinket items; every read returns an
 * already-completed ValueTask.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data {
    public class NamedTrinketsCollection : ITrinketSpace {
        private readonly Dictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket> _namedTrinkets;

        public NamedTrinketsCollection(IEnumerable<NamedTrinket> namedTrinkets) {
            // A repeated name makes ToDictionary throw ArgumentException. Names are compared with
            // the default case-sensitive string comparer.
            _namedTrinkets = namedTrinkets.ToDictionary(n => n.Name, n => n.Trinket);
        }

        public IEnumerable<string> Names
        {
            get { return _namedTrinkets.Keys; }
        }

        public bool Contains(string name) {
            return _namedTrinkets.ContainsKey(name);
        }

        public ValueTask<ElbeRix.Flow.Engine.Runtime.Data.Trinket> Read(string name) {
            // An unknown name throws KeyNotFoundException, so check first with Contains or use
            // TryRead.
            return new ValueTask<Trinket>(_namedTrinkets[name]);
        }

        public bool TryRead(string name, out ValueTask<ElbeRix.Flow.Engine.Runtime.Data.Trinket> task) {
            // On a miss, the out task stays the default ValueTask and must not be used.
            task = default(ValueTask<Trinket>);
            ElbeRix.Flow.Engine.Runtime.Data.Trinket t;
            if (!_namedTrinkets.TryGetValue(name, out t)) {
                return false;
            }
            task = new ValueTask<Trinket>(t);
            return true;
        }
    }
}
