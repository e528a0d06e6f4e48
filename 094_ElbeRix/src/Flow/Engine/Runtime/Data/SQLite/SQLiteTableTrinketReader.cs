/*
 * Adapts a SQLite query reader to the table reader interface, turning raw column values into
 * trinkets, and owns the connection and command the query ran on.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    class SQLiteTableTrinketReader : ITableTrinketReader, IDisposable
    {
        ISQLiteConnection _connection;
        ISQLiteReader _reader;
        ISQLiteCommand _command;

        public SQLiteTableTrinketReader(ISQLiteConnection connection, ISQLiteCommand command, ISQLiteReader reader)
        {
            _connection = connection;
            _command = command;
            _reader = reader;
        }

        public Trinket this[string fieldName] { get { return SimpleTrinket.ConvertToTrinket(_reader.GetValue(fieldName)); } }
        public Trinket this[int index] { get { return SimpleTrinket.ConvertToTrinket(_reader.GetValue(index)); } }

        /// <summary>
        /// Built lazily, so values come from whatever row is current when the sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<Trinket> Trinkets
        {
            get
            {
                return Enumerable.Range(0, _reader.FieldCount).Select(i => this[i]);
            }
        }

        /// <summary>
        /// Releases the reader, command and connection in reverse of their creation; the fields are
        /// then nulled, so any later call on this instance fails.
        /// </summary>
        public void Dispose()
        {
            _reader.Dispose();
            _command.Dispose();
            _connection.Dispose();

            _reader = null;
            _command = null;
            _connection = null;
        }

        public bool Read()
        {
            return _reader.Read();
        }
    }
}
