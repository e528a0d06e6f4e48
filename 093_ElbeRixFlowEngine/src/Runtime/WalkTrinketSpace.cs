/*
 * Layers a writable set of trinkets over a base trinket space during a walk. Writes go only into
 * the delta dictionary, while reads look there first and fall back to the base. Delta exposes just
 * the written entries. The EnsureTrinketsArePrimary methods replace secondary table trinkets in
 * the delta with primary ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;


namespace ElbeRix.Flow.Engine.Runtime
{
    internal class WalkTrinketSpace : IMutableTrinketSpace
    {
        private readonly ITrinketSpace initialTrinkets;
        private readonly TrinketDictionary delta = new TrinketDictionary();

        public WalkTrinketSpace(ITrinketSpace initialTrinkets)
        {
            this.initialTrinkets = initialTrinkets;
        }

        /// <summary>
        /// Builds a TrinketDictionary from the given space and uses it as the base layer.
        /// </summary>
        public static async ValueTask<WalkTrinketSpace> CreateFromSpace(ITrinketSpace space)
        {
            var dict = await TrinketDictionary.Create(space);

            return new WalkTrinketSpace(dict);
        }

        public void AddAllFromDictionary(IReadOnlyDictionary<string, Data.Trinket> trinkets, Func<string, bool> shouldInclude)
        {
            foreach (var name in trinkets.Keys)
            {
                if (shouldInclude(name))
                    Write(name, trinkets[name]);
            }
        }

        public async Task AddAll(ITrinketSpace trinkets)
        {
            foreach (var name in trinkets.Names)
            {
                var trinket = await trinkets.Read(name);
                Write(name, trinket);
            }
        }

        /// <summary>
        /// Names lists delta names first and drops duplicates, so a name written over a base entry
        /// appears once.
        /// </summary>
        public bool Contains(string name) => delta.ContainsKey(name) || initialTrinkets.Contains(name);

        public IEnumerable<string> Names => delta.Keys.Concat(initialTrinkets.Names).Distinct();

        public ValueTask<Trinket> Read(string name)
        {
            if (delta.TryGetValue(name, out var value))
                return new ValueTask<Trinket>(value);

            return initialTrinkets.Read(name);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (delta.TryGetValue(name, out var value))
            {
                task = new ValueTask<Trinket>(value);
                return true;
            }

            return initialTrinkets.TryRead(name, out task);
        }

        /// <summary>
        /// Replacing a name already in the delta kills the old delta trinket. A trinket in the base
        /// layer with the same name is only shadowed, not killed.
        /// </summary>
        public void Write(string name, Trinket trinket)
        {
            if (delta.TryGetValue(name, out var existingTrinket))
            {
                existingTrinket.Kill();
            }

            delta[name] = trinket;
        }

        public async Task EnsureAllTrinketsArePrimary(ITableTrinketFactory tableFactory)
        {
            // Names is taken as an array first because the loop assigns into delta, whose keys
            // Names enumerates lazily; changing a dictionary while enumerating it throws.
            var names = Names.ToArray();

            foreach (var name in names)
            {
                var trinket = await Read(name);

                if (trinket.IsTable() && trinket.AsTable().IsSecondary())
                {
                    // Assigns delta directly rather than through Write, so the secondary table
                    // being replaced is not killed.
                    delta[name] = await trinket.AsTable().MakePrimaryCopy(tableFactory);
                }
            }
        }

        public async Task EnsureTrinketsArePrimary(ITableTrinketFactory tableFactory, HashSet<string> namesToInclude)
        {
            var names = Names.Where(n => namesToInclude.Contains(n)).ToArray();

            foreach (var name in names)
            {
                var trinket = await Read(name);

                if (trinket.IsTable() && trinket.AsTable().IsSecondary())
                {
                    delta[name] = await trinket.EnsurePrimary(tableFactory);
                }
            }
        }

        public ITrinketSpace Delta => delta;
    }
}
