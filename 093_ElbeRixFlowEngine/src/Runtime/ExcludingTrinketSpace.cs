/*
 * Hides a fixed set of names from an inner trinket space and passes every other lookup straight
 * through. The excluded names are copied into a hash set once, at construction, so later changes
 * to the source sequence have no effect. Names are matched with default case-sensitive string
 * equality.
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

    public class ExcludingTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace innerTrinketSpace;
        private readonly HashSet<string> namesToExclude;

        public ExcludingTrinketSpace(ITrinketSpace inner, IEnumerable<string> namesToExclude)
        {
            this.innerTrinketSpace = inner;
            this.namesToExclude = namesToExclude.ToHashSet();
        }

        /// <summary>
        /// Except also removes duplicate names from the inner listing.
        /// </summary>
        public IEnumerable<string> Names =>
            this.innerTrinketSpace.Names.Except(this.namesToExclude);

        public bool Contains(string name) =>
            this.innerTrinketSpace.Contains(name) && !this.namesToExclude.Contains(name);

        public ValueTask<Trinket> Read(string name)
        {
            // An excluded name throws here. A name that is simply absent from the inner space is
            // left for the inner Read to report.
            if (this.namesToExclude.Contains(name))
            {
                throw new ArgumentException(name + " is excluded from trinket space.");
            }

            return this.innerTrinketSpace.Read(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            task = default;
            if (this.namesToExclude.Contains(name))
            {
                return false;
            }

            return this.innerTrinketSpace.TryRead(name, out task);
        }
    }
}
