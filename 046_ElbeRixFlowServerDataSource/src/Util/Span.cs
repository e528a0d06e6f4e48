/*
 * An IGrouping that pairs a key with a supplied sequence. Each enumeration delegates straight to
 * that sequence, so a lazy source is re-evaluated on every pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal class Span<TKey, T> : IGrouping<TKey, T>
    {
        public Span(TKey key, IEnumerable<T> ts)
        {
            Key = key;
            _ts = ts;
        }

        public TKey Key { get; }

        public IEnumerator<T> GetEnumerator()
        {
            return _ts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _ts.GetEnumerator();
        }

        private readonly IEnumerable<T> _ts;
    }
}
