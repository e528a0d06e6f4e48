/*
 * Exposes one keyed collection of trinket-and-variable pairs through two lookup interfaces.
 * Trinket reads return the stored Trinket wrapped in an already-completed ValueTask, while
 * variable queries return the paired WorkflowVariable. Derived classes fill the dictionary through
 * Add, and both views then see the same entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class CombinedSpace : ITrinketSpace, IVariableSpace
    {
        private readonly Dictionary<string, ITrinketAndVariable> dict = new Dictionary<string, ITrinketAndVariable>();

        protected void Add(string key, ITrinketAndVariable value)
        {
            // Dictionary.Add throws on a duplicate key, so each name can be registered only once.
            dict.Add(key, value);
        }

        public IEnumerable<string> Names => dict.Keys;

        public bool Contains(string name)
        {
            return dict.ContainsKey(name);
        }

        public ValueTask<Trinket> Read(string name)
        {
            // The indexer throws KeyNotFoundException for an unknown name; TryRead is the form
            // that does not throw.
            return new ValueTask<Trinket>(dict[name].Trinket);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            // The out parameter must be assigned even when the method returns false.
            task = default;
            if (!dict.TryGetValue(name, out var value)) return false;

            task = new ValueTask<Trinket>(value.Trinket);
            return true;
        }

        public bool ContainsVariable(string variableName)
        {
            return Contains(variableName);
        }

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            return dict.Values.Select(v => v.Variable).GetEnumerator();
        }

        public WorkflowVariable GetVariable(string variableName)
        {
            return dict[variableName].Variable;
        }

        public WorkflowVariable GetVariableOrNull(string variableName)
        {
            // Returns null instead of throwing when the name is unknown.
            return ContainsVariable(variableName) ? dict[variableName].Variable : null;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return dict.Values.Select(v => v.Variable).GetEnumerator();
        }
    }
}
