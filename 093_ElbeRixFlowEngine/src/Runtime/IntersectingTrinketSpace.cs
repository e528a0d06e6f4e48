/*
 * Limits an inner trinket space to a whitelist of names. A name is visible only if it is in the
 * list and also in the inner space. The list is copied into a hash set at construction.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Data;
    using Framework.Util;
    using Model;
    using Scripting;

    public class IntersectingTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace _innerTrinketSpace;
        private readonly HashSet<string> _namesToInclude;

        public IntersectingTrinketSpace(ITrinketSpace inner, IEnumerable<string> namesToInclude)
        {
            this._innerTrinketSpace = inner;
            this._namesToInclude = namesToInclude.ToHashSet();
        }

        public IEnumerable<string> Names =>
            this._innerTrinketSpace.Names.Intersect(this._namesToInclude);

        public bool Contains(string name) =>
            this._namesToInclude.Contains(name) && this._innerTrinketSpace.Contains(name);

        public ValueTask<Trinket> Read(string name)
        {
            // Contains checks both conditions. So a listed name that the inner space lacks also
            // throws ArgumentException here, not the inner space's own error.
            if (!Contains(name))
            {
                throw new ArgumentException(name + " is excluded from trinket space.");
            }

            return this._innerTrinketSpace.Read(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            task = default;
            // The whitelist test runs first and short-circuits. The inner space is never asked
            // about unlisted names, and task stays default.
            return this._namesToInclude.Contains(name) && this._innerTrinketSpace.TryRead(name, out task);
        }
    }
}
