/*
 * Combines several trinket spaces into one. Reads try each space in the given order, and the first
 * space that holds the name supplies the value.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Data;
    using Framework.Util;

    public class JoinedTrinketSpace : ITrinketSpace
    {
        private readonly IEnumerable<ITrinketSpace> trinketSpaces;

        public JoinedTrinketSpace(IEnumerable<ITrinketSpace> trinketSpaces)
        {
            this.trinketSpaces = trinketSpaces;
        }

        public IEnumerable<string> Names =>
            this.trinketSpaces.SelectMany(t => t.Names).Where(n => this.trinketSpaces.Count(t => t.Contains(n)) == 1);

        public bool Contains(string name) => Names.Contains(name);

        public ValueTask<Trinket> Read(string name) =>
            TryRead(name, out var task) ? task : throw new TrinketNotFoundException(name);

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            task = default;
            foreach (var trinketSpace in this.trinketSpaces)
            {
                if (trinketSpace.TryRead(name, out task))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
