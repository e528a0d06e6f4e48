/*
 * Trinket space whose values come from factory functions registered with Add and are produced only
 * when read. CreateOnce entries keep the first value produced, and CreateAlways entries call their
 * factory on every read. Both kinds sit in one dictionary behind a private interface.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Data;

    public class LazyTrinketSpace : ITrinketSpace
    {
        public enum LazyTrinketType
        {
            CreateOnce,
            CreateAlways
        }

        public IEnumerable<string> Names => this._trinkets.Keys;

        /// <summary>
        /// Names must be unique, because Dictionary.Add throws ArgumentException on a duplicate. A
        /// type value other than the two enum members adds nothing.
        /// </summary>
        public void Add(string name, Func<Trinket> getter, LazyTrinketType type = LazyTrinketType.CreateOnce)
        {
            if (type == LazyTrinketType.CreateOnce)
            {
                this._trinkets.Add(name, new LazyTrinket(getter));
            }
            else if (type == LazyTrinketType.CreateAlways)
            {
                this._trinkets.Add(name, new FuncTrinket(getter));
            }
        }

        public bool Contains(string name) => this._trinkets.ContainsKey(name);

        /// <summary>
        /// A missing name throws KeyNotFoundException from the dictionary indexer. The factory runs
        /// synchronously inside this call.
        /// </summary>
        public ValueTask<Trinket> Read(string name) => new ValueTask<Trinket>(this._trinkets[name].Get());

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            task = default(ValueTask<Trinket>);
            if (this._trinkets.TryGetValue(name, out ILazyTrinket value))
            {
                task = new ValueTask<Trinket>(value.Get());
                return true;
            }

            return false;
        }

        private readonly Dictionary<string, ILazyTrinket> _trinkets = new Dictionary<string, ILazyTrinket>();

        private class LazyTrinket : ILazyTrinket
        {
            private readonly Func<Trinket> _func;
            private Trinket _trinketOrNull;

            public LazyTrinket(Func<Trinket> func) => _func = func;

            /// <summary>
            /// A null result is not kept, so a factory that returns null is called again on the
            /// next read.
            /// </summary>
            public Trinket Get() => _trinketOrNull ?? (_trinketOrNull = _func());
        }

        private interface ILazyTrinket
        {
            Trinket Get();
        }

        private class FuncTrinket : ILazyTrinket
        {
            private readonly Func<Trinket> _func;

            public FuncTrinket(Func<Trinket> func) => _func = func;

            public Trinket Get() => _func();
        }
    }
}
