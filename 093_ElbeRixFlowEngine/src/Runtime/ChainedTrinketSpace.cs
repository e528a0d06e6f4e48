/*
 * Merges two trinket spaces into one view in which the inner space shadows the outer. Every lookup
 * asks the inner space first and only falls back to the outer one when the inner lacks the name,
 * and the name list is the union of both without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class ChainedTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace inner;
        private readonly ITrinketSpace outer;

        public ChainedTrinketSpace(ITrinketSpace inner, ITrinketSpace outer)
        {
            this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
            this.outer = outer ?? throw new ArgumentNullException(nameof(outer));
        }

        public ITrinketSpace Inner => inner;

        public ITrinketSpace Outer => outer;

        /// <summary>
        /// A name present in both spaces is listed once, and reading it yields the inner value.
        /// </summary>
        public IEnumerable<string> Names => inner.Names.Concat(outer.Names).Distinct();

        public bool Contains(string name)
        {
            return inner.Contains(name) || outer.Contains(name);
        }

        public ValueTask<Trinket> Read(string name)
        {
            if (inner.TryRead(name, out ValueTask<Trinket> innerTask))
            {
                return innerTask;
            }

            if (outer.TryRead(name, out ValueTask<Trinket> outerTask))
            {
                return outerTask;
            }

            // Reached only when neither space has the name.
            throw new TrinketNotFoundException(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            // The `||` short-circuits, so the outer space is asked only on an inner miss, and the
            // task then holds whatever the outer `TryRead` produced.
            return inner.TryRead(name, out task) || outer.TryRead(name, out task);
        }
    }
}
