/*
 * Extension helpers over trinket spaces: they layer one space on another, hide names, copy a
 * space's names and values into dictionaries, name lists or async sequences, swap secondary tables
 * for primary copies, and cut a space down to the variables a set of usages touches. The copying
 * helpers walk Names once and await each Read, so they hold the values seen at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    public static class TrinketSpaceExtensions
    {
        public static bool Any(this ITrinketSpace trinkets)
        {
            return trinkets.Names.Any();
        }

        /// <summary>
        /// When the space is a chain over a TrinketDictionary, the entry is written into that
        /// dictionary in place, overwriting any same key, and the same chain is returned, so every
        /// holder of that chain sees the change. Otherwise a one-entry dictionary is chained over
        /// the space, and later With calls on the result then reuse it instead of nesting more
        /// chains.
        /// </summary>
        public static ITrinketSpace With(this ITrinketSpace trinkets, string key, Trinket value)
        {
            if (trinkets is ChainedTrinketSpace)
            {
                var chain = (ChainedTrinketSpace)trinkets;

                if (chain.Inner is TrinketDictionary)
                {
                    chain.Inner.Cast<TrinketDictionary>().Add(key, value);
                    return chain;
                }
            }

            return new ChainedTrinketSpace(new TrinketDictionary(key, value), trinkets);
        }

        public static ITrinketSpace Chain(this ITrinketSpace inner, ITrinketSpace outer)
        {
            return new ChainedTrinketSpace(inner, outer);
        }

        /// <summary>
        /// Names not to be seen through the returned space.
        /// </summary>
        public static ITrinketSpace Exclude(this ITrinketSpace trinkets, IEnumerable<string> names)
        {
            return new ExcludingTrinketSpace(trinkets, names);
        }

        public static ValueTask<TrinketDictionary> ToTrinketDictionary(this ITrinketSpace trinkets)
        {
            return TrinketDictionary.Create(trinkets);
        }

        public static async ValueTask<IReadOnlyDictionary<string, Trinket>> ToReadOnlyDictionary(this ITrinketSpace trinkets)
        {
            return await trinkets.Names.ToDictionaryAsyncValue(n => n, n => trinkets.Read(n));
        }

        public static async ValueTask<IEnumerable<NamedTrinket>> ToNamedTrinkets(this ITrinketSpace trinkets)
        {
            return await trinkets.Names.SelectAsyncValue(async n => new NamedTrinket(n, await trinkets.Read(n)));
        }

        /// <summary>
        /// Throws ArgumentException when two trinkets share a name, as LINQ's ToDictionary does.
        /// </summary>
        public static TrinketDictionary ToTrinketDictionary(this IEnumerable<NamedTrinket> trinkets)
        {
            return new TrinketDictionary(trinkets.ToDictionary(t => t.Name, t => t.Trinket));
        }

        /// <summary>
        /// Lazy: each name is read only when enumeration reaches it, not when this is called.
        /// </summary>
        public static IAsyncEnumerable<Trinket> AsTrinketEnumerable(this ITrinketSpace trinkets)
        {
            return trinkets.Names.ToAsyncEnumerable().SelectAwait(n => trinkets.Read(n));
        }

        public static async ValueTask<ITrinketSpace> EnsurePrimary(this ITrinketSpace trinkets, ITableTrinketFactory tableFactory)
        {
            var result = await trinkets.Names.ToDictionaryAsyncValue(n => n, async n => await (await trinkets.Read(n)).EnsurePrimary(tableFactory));

            return new ReadOnlyDictionaryTrinketSpace(result);
        }

        /// <summary>
        /// Only a table whose table is secondary is copied through the factory; every other
        /// trinket, including a primary table, comes back as the same instance.
        /// </summary>
        public static async ValueTask<Trinket> EnsurePrimary(this Trinket trinket, ITableTrinketFactory tableFactory)
        {
            if (trinket.IsTable() && trinket.AsTable().IsSecondary())
                return await trinket.AsTable().MakePrimaryCopy(tableFactory);

            return trinket;
        }

        /// <summary>
        /// Keeps only what the usages reference: a one-component usage adds its resolved value
        /// under its root name, while longer paths are grouped by root and each root gets a
        /// RecordTrinket holding just the nested fields those paths reach.
        /// </summary>
        public static async ValueTask<ITrinketSpace> Prune(this ITrinketSpace trinkets, IEnumerable<VariableUsage> variableUsages)
        {
            var result = new TrinketDictionary();

            // Deduplicated by string form; the array stops the later Where calls from re-running
            // the query.
            variableUsages = variableUsages.Distinct(v => v.ToString()).ToArray();

            var singlePathComponentNames = variableUsages.Where(v => v.IsSinglePathComponent);

            foreach (var name in singlePathComponentNames)
                result.Add(name.RootName, await name.ResolveTrinket(trinkets));

            var multiPathComponentNames = variableUsages.Where(v => !v.IsSinglePathComponent).Select(v => v.RootName).Distinct();

            foreach (var name in multiPathComponentNames)
            {
                var variableResults = await Prune(trinkets, variableUsages, Enumerable.Repeat(name, 1));

                result.Add(name, new RecordTrinket(variableResults));
            }

            return result;
        }

        /// <summary>
        /// Builds the fields below a path prefix: if the prefix plus the next component is itself a
        /// usage path, that value is resolved whole, otherwise it recurses a level deeper into a
        /// nested record. With usages a.x and a.y and prefix [a], keys x and y each resolve from
        /// their own usage.
        /// </summary>
        private static async ValueTask<Dictionary<string, Trinket>> Prune(ITrinketSpace trinkets, IEnumerable<VariableUsage> variableUsages, IEnumerable<string> path)
        {
            var result = new Dictionary<string, Trinket>();

            variableUsages = variableUsages.Where(v => v.Path.BeginsWith(path));

            foreach (var usage in variableUsages)
            {
                if (usage.Path.SequenceEqual(path))
                {
                    result.Add(usage.Path.Last(), await usage.ResolveTrinket(trinkets));
                }
                else
                {
                    var key = usage.Path.Skip(path.Count()).First();
                    var match = variableUsages.FirstOrDefault(v => v.Path.SequenceEqual(path.And(key)));

                    if (match != null)
                        result.Add(key, await match.ResolveTrinket(trinkets));
                    else
                    {
                        var recordTrinket = new RecordTrinket(await Prune(trinkets, variableUsages, path.And(key)));
                        result.Add(key, recordTrinket);
                    }
                }
            }

            return result;
        }
    }
}
