/*
 * Wraps a trinket space so that lookups never fail. Names come from the inner space, and Contains
 * is true for every name except built-in script functions. Read falls back to an empty string
 * trinket when the inner space lacks the name.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class PermissiveTrinketSpace : ITrinketSpace
    {
        public PermissiveTrinketSpace(ITrinketSpace inner)
        {
            this.inner = inner;
        }

        private readonly ITrinketSpace inner;

        public IEnumerable<string> Names
        {
            get { return inner.Names; }
        }

        public bool Contains(string name)
        {
            // The inner space is not consulted, so for an absent name "foo", Contains returns true
            // and Read returns StringTrinket.Empty.
            return !Functions.IsBuiltInFunction(name);
        }

        public Trinket Read(string name)
        {
            if (inner.Contains(name)) return inner.Read(name);
            return StringTrinket.Empty;
        }
    }
}
