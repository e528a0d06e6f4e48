/*
 * Presents an open SQLite query result as a table reader, converting each column value to a
 * trinket by field name or by position. It owns the connection, command and reader it is given,
 * and Dispose releases them in that order: reader first, then command, then connection.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    internal class SQLiteTableTrinketReader : ITableTrinketReader
    {
        public SQLiteTableTrinketReader(ISQLiteConnection connection, ISQLiteCommand command, ISQLiteReader reader)
        {
            _connection = connection;
            _command = command;
            _reader = reader;
        }

        public Trinket this[string fieldName]
        {
            get { return SimpleTrinket.ConvertToTrinket(_reader.GetValue(fieldName)); }
        }

        public Trinket this[int index]
        {
            get { return SimpleTrinket.ConvertToTrinket(_reader.GetValue(index)); }
        }

        public IEnumerable<Trinket> Trinkets
        {
            // Values are read only when the sequence is enumerated, so enumerating it after a
            // further Read yields the new row's values.
            get { return Enumerable.Range(0, _reader.FieldCount).Select(i => this[i]); }
        }

        public void Dispose()
        {
            _reader.Dispose();
            _command.Dispose();
            _connection.Dispose();
            // Clearing the fields after disposal keeps the object from holding on to the disposed
            // connection, command and reader.
            _reader = null;
            _command = null;
            _connection = null;
        }

        public ValueTask<bool> Read()
        {
            // The synchronous Read result is wrapped in a ValueTask; false means no row remains.
            return new ValueTask<bool>(_reader.Read());
        }

        private ISQLiteConnection _connection;
        private ISQLiteReader _reader;
        private ISQLiteCommand _command;
    }
}
