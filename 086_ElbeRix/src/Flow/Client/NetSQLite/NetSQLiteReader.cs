/*
 * Adapts an IDataReader to ISQLiteReader, forwarding row reads and positional access and disposing
 * the inner reader on Dispose.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.NetSQLite
{
    internal class NetSQLiteReader : ISQLiteReader
    {
        private IDataReader _reader;

        public NetSQLiteReader(IDataReader reader)
        {
            _reader = reader;
        }

        public int FieldCount { get { return _reader.FieldCount; } }

        public void Dispose()
        {
            _reader.Dispose();
            _reader = null;
        }

        public object GetValue(int index)
        {
            return _reader.GetValue(index);
        }

        public object GetValue(string name)
        {
            // Column names get an underscore prefix and are looked up through GetOrdinal on every
            // call: GetValue("Id") reads the column named "_Id".
            return _reader.GetValue(_reader.GetOrdinal("_" + name));
        }

        public bool Read()
        {
            return _reader.Read();
        }
    }
}
