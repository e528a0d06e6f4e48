/*
 * Serves rows held in memory through the table reader interface, walking an enumerator one row per
 * Read and resolving field names to column positions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class MemoryTableReader : ITableTrinketReader
    {
        private readonly IEnumerator<TrinketRow> enumerator;
        private readonly Dictionary<string, int> fields;

        public MemoryTableReader(IEnumerable<string> fields, IEnumerable<TrinketRow> trinkets)
        {
            // Maps each field name to its position; duplicate names make ToDictionary throw.
            this.fields = fields.Select((f,i) => (f, i)).ToDictionary(f => f.f, f => f.i);
            this.enumerator = trinkets.GetEnumerator();
        }
        public ValueTask<bool> Read()
        {
            return new ValueTask<bool>(enumerator.MoveNext());
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that was not given to the constructor.
        /// </summary>
        public Trinket this[string fieldName] => enumerator.Current.Columns[fields[fieldName]];

        public Trinket this[int index] => enumerator.Current.Columns[index];

        public IEnumerable<Trinket> Trinkets => enumerator.Current.Columns;

        public void Dispose()
        {
        }
    }
}
