/*
 * Base for readers that wrap another table reader. Every row-access member and Read forward to the
 * wrapped reader, so a subclass overrides only the step it changes, such as Read to skip rows or
 * stop early.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    internal abstract class TableReaderAdapter : ITableTrinketReader
    {
        protected TableReaderAdapter( ITableTrinketReader inner )
        {
            Inner = inner;
        }

        protected ITableTrinketReader Inner { get; private set; }

       #region ITableTrinketReader Members

        public virtual Trinket this[string fieldName]
        {
            get { return Inner[fieldName]; }
        }

        public virtual Trinket this[int index]
        {
            get { return Inner[index]; }
        }

        public virtual IEnumerable<Trinket> Trinkets
        {
            get { return Inner.Trinkets; }
        }

        #endregion

        #region IDataReader Members


        public virtual void Dispose()
        {
            Inner.Dispose();
            // Inner is cleared after disposal, so any later call on the adapter fails. Each
            // adapter disposes the reader it wraps.
            Inner = null;
        }

        public virtual ValueTask<bool> Read()
        {
            return Inner.Read();
        }

        #endregion
    }
}
