/*
 * Two-way lookup that stores each pair in both a forward and a reverse dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Util
{
    public class Mapping<TFrom, TTo>
    {
        private readonly Dictionary<TFrom, TTo> mapping = new Dictionary<TFrom, TTo>();
        private readonly Dictionary<TTo, TFrom> reverse = new Dictionary<TTo, TFrom>();

        public void Add(TFrom from, TTo to)
        {
            // A duplicate from key throws here, before the reverse entry is written.
            mapping.Add(from, to);
            reverse.Add(to, from);
        }

        public TTo this[TFrom from]
        {
            // A missing key throws KeyNotFoundException instead of returning a default value.
            get { return mapping[from]; }
        }

        public TFrom this[TTo to]
        {
            get { return reverse[to]; }
        }
    }
}
