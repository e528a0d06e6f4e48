/*
 * Trinket space holding exactly one named trinket. Names are matched by case-sensitive ordinal
 * string equality.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Data;
    using Framework.Util;
    using Model;
    using Scripting;

    public class SingleValueTrinketSpace : ITrinketSpace
    {
        private readonly string _name;
        private readonly Trinket _value;

        public SingleValueTrinketSpace(string name, Trinket value)
        {
            this._name = name;
            this._value = value;
        }

        public IEnumerable<string> Names => _name.Yield();

        public bool Contains(string name) => name == this._name;

        public ValueTask<Trinket> Read(string name)
        {
            if (!Contains(name))
            {
                // Any other name throws KeyNotFoundException. TryRead reports the same case by
                // returning false with a default task.
                throw new KeyNotFoundException();
            }

            return new ValueTask<Trinket>(this._value);
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            if (name == this._name)
            {
                // Every successful read returns the same trinket instance.
                task = new ValueTask<Trinket>(this._value);
                return true;
            }

            task = default;
            return false;
        }
    }
}
