/*
 * Table provider backed by a factory that makes a new reader on each use. The field list is copied
 * once at construction. Counting, treasure search and row lookup each open their own reader, read
 * forward and dispose it. Random access is never offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class LazyTableTrinketDataProvider : ITableTrinketDataProvider
    {
        readonly Func<ITableTrinketReader> _readerFunc;
        readonly List<string> _fieldNames;

        public LazyTableTrinketDataProvider(Func<ITableTrinketReader> readerFunc, IEnumerable<string> fieldNames)
        {
            _readerFunc = readerFunc;
            _fieldNames = fieldNames.ToList();
        }

        #region DataSource Members

        public IEnumerable<string> FieldNames
        {
            get { return _fieldNames; }
        }

        /// <summary>
        /// As an iterator, this creates the reader only when enumeration starts and disposes it
        /// when enumeration ends or is abandoned.
        /// </summary>
        public IEnumerable<Treasure> FindTreasures()
        {
            using (var reader = _readerFunc())
                foreach (var treasure in reader.FindTreasures())
                    yield return treasure;
        }

        /// <summary>
        /// Counts rows by reading a new reader to its end.
        /// </summary>
        public int GetCardinality()
        {
            using (var reader = _readerFunc())
                return reader.ToIndexEnumerable().Count();
        }

        /// <summary>
        /// Returns a new reader, which the caller must dispose.
        /// </summary>
        public ITableTrinketReader GetReader()
        {
            return _readerFunc();
        }

        public bool SupportsRandomAccess()
        {
            return false;
        }

        /// <summary>
        /// Walks forward from the first row to the requested one. An index past the end makes
        /// ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerable<Trinket> TrinketsAt( int index )
        {
            using (var reader = _readerFunc())
                return reader.ToRowEnumerable().ElementAt(index);
        }

        #endregion
    }
}
