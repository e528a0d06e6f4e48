/*
 * Wraps another table reader so that positional access and Trinkets follow a given field order,
 * while name lookup and Read pass straight through. The wrapper owns the inner reader and disposes
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    class ReorderedReader : ITableTrinketReader
    {
        private readonly List<string> _order;
        private ITableTrinketReader _inner;

        public ReorderedReader(ITableTrinketReader reader, IEnumerable<string> order)
        {
            _order = order.ToList();
            _inner = reader;
        }

        public Trinket this[string fieldName] => _inner[fieldName];

        /// <summary>
        /// Position 0 reads the field named first in the order, whatever the inner reader's own
        /// column layout.
        /// </summary>
        public Trinket this[int index] => _inner[_order[index]];

        public IEnumerable<Trinket> Trinkets => _order.Select(f => this[f]);

        public ValueTask<bool> Read()
        {
            return _inner.Read();
        }

        public void Dispose()
        {
            if (_inner != null)
            {
                _inner.Dispose();
                // Clearing the reference makes a second Dispose a no-op.
                _inner = null;
            }
        }
    }
}
