/*
 * Adapts an IDataReader to ITableTrinketReader. Read advances the reader synchronously and wraps
 * the result in an already completed ValueTask. The indexers and Trinkets then convert fields of
 * the current row through SimpleTrinket.ConvertToTrinket, so Read must have returned true before
 * any field is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector
{
    public class DataTableTrinketReader: ITableTrinketReader

    {
        private IDataReader reader;
        /// <summary>
        /// Copied to an array once; it fixes the order used by the int indexer and by Trinkets.
        /// </summary>
        private readonly string[] fieldOrder;

        public DataTableTrinketReader(IDataReader reader, IEnumerable<string> fieldOrder)
        {
            this.reader = reader;
            this.fieldOrder = fieldOrder.ToArray();
        }
        public ValueTask<bool> Read()
        {
            return new ValueTask<bool>(reader.Read());
        }

        public Trinket this[string fieldName] => SimpleTrinket.ConvertToTrinket(reader[fieldName]);
        public Trinket this[int index] => SimpleTrinket.ConvertToTrinket(reader[fieldOrder[index]]);
        public IEnumerable<Trinket> Trinkets => fieldOrder.Select(f => this[f]);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            reader?.Dispose();
            // Clearing the field makes a second Dispose call do nothing.
            reader = null;
        }
    }
}
