/*
 * Forward-only reader over rows already held in memory, with column names given separately. Each
 * Read moves one row on, and the indexers read columns of the current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class MemoryTableReader : ITableTrinketReader
    {
        readonly IEnumerator<TrinketRow> enumerator;
        readonly List<string> fields;

        public MemoryTableReader(IEnumerable<string> fields, IEnumerable<TrinketRow> trinkets)
        {
            this.fields = fields.ToList();
            // The enumerator is taken once, so this reader can be read through only one time.
            this.enumerator = trinkets.GetEnumerator();
        }

        #region IDataReader Members

        public bool Read()
        {
            return enumerator.MoveNext();
        }

        #endregion

        public Trinket this[string fieldName]
        {
            // Names are matched by case-sensitive position in the list, so if a name appears twice
            // the first column wins.
            get { return enumerator.Current.Columns[fields.IndexOf(fieldName)]; }
        }

        public Trinket this[int index]
        {
            get { return enumerator.Current.Columns[index]; }
        }

        public IEnumerable<Trinket> Trinkets
        {
            get { return enumerator.Current.Columns; }
        }

        public void Dispose()
        {
            
        }
    }
}
