/*
 * Caches trinkets read from an outer space, but only those that TrinketMemorizer decides to
 * memorize. Other values are fetched from the outer space on every read. Names and Contains always
 * defer to the outer space. Clear drops every cached value, so the next reads go back to the outer
 * space.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Data;
    using Framework.Util;

    internal class MemorizingTrinketSpace : ITrinketSpace
    {
        private readonly ITrinketSpace _outer;
        private readonly Dictionary<string, Trinket> _memorized = new Dictionary<string, Trinket>();

        public MemorizingTrinketSpace(ITrinketSpace outer) => _outer = outer;

        public IEnumerable<string> Names => _outer.Names;

        public bool Contains(string name) => _outer.Contains(name);

        public void Clear() => _memorized.Clear();

        public async ValueTask<Trinket> Read(string name)
        {
            // A cached value is returned without asking the outer space.
            if (_memorized.TryGetValue(name, out Trinket trinket)) return trinket;

            return await MemorizeIfNeeded(name, await _outer.Read(name));
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (_memorized.TryGetValue(name, out Trinket trinket))
            {
                task = new ValueTask<Trinket>(trinket);
                return true;
            }

            if (_outer.TryRead(name, out task))
            {
                // The outer read is wrapped so that its result passes through MemorizeIfNeeded
                // before the caller sees it.
                task = task.Bind(tt => MemorizeIfNeeded(name, tt));
                return true;
            }

            task = default(ValueTask<Trinket>);
            return false;
        }

        private async ValueTask<Trinket> MemorizeIfNeeded(string name, Trinket trinket)
        {
            if (await TrinketMemorizer.ShouldMemorize(trinket))
            {
                // The memorized form, not the original trinket, is what gets stored and returned.
                Trinket memorized = await TrinketMemorizer.Memorize(trinket);
                // If an overlapping read of the same name memorized it first, that value wins.
                if (_memorized.TryGetValue(name, out Trinket existing)) return existing;
                _memorized.Add(name, memorized);
                return memorized;
            }

            return trinket;
        }
    }
}
