/*
 * Opens a SQLite database at the path the engine's disk path resolves to, then wraps the
 * Microsoft.Data.Sqlite connection, transaction, command and reader in the engine's interfaces.
 * The connection remembers its open transaction so that each command created meanwhile joins it.
 * Commit, rollback or dispose of that transaction clears it, so commands created afterwards run
 * without one.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Storage;
using Microsoft.Data.Sqlite;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    /// <summary>
    /// The engine's SQLite on the device: a database file at the disk path the engine gives.
    /// </summary>
    public class AndroidMonoSQLitePlatform : ISQLitePlatform
    {
        public async ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
        {
            // The connection is opened before it is returned, so callers get one ready to use.
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = await diskPath.GetPath() }.ToString());
            connection.Open();
            return new Connection(connection);
        }

        private sealed class Connection(SqliteConnection connection) : ISQLiteConnection
        {
            /// <summary>
            /// Only the latest transaction is tracked; a second BeginTransaction overwrites the
            /// field.
            /// </summary>
            private SqliteTransaction _transaction;

            public ISQLiteCommand CreateCommand(string commandText)
            {
                var command = connection.CreateCommand();
                command.CommandText = commandText;
                // Microsoft.Data.Sqlite needs a command on a connection with a pending transaction
                // to name that transaction; the field is null when none is open.
                command.Transaction = _transaction;
                return new Command(command);
            }

            public ISQLiteTransaction BeginTransaction()
            {
                _transaction = connection.BeginTransaction();
                // The callback clears the field when the transaction ends, so later commands are
                // not bound to a finished transaction.
                return new Transaction(_transaction, () => _transaction = null);
            }

            public void Dispose() => connection.Dispose();
        }

        private sealed class Transaction(SqliteTransaction transaction, Action ended) : ISQLiteTransaction
        {
            public void Commit() { transaction.Commit(); ended(); }
            public void Rollback() { transaction.Rollback(); ended(); }
            public void Dispose() { transaction.Dispose(); ended(); }
        }

        private sealed class Command(SqliteCommand command) : ISQLiteCommand
        {
            public ISQLiteReader ExecuteQuery() => new Reader(command.ExecuteReader());
            /// <summary>
            /// SQLite returns integers as Int64, so a count of 3 read as int converts the long 3 to
            /// the int 3. A null or DBNull result with a value-type T throws InvalidCastException.
            /// </summary>
            public T ExecuteScalar<T>() => (T)Convert.ChangeType(command.ExecuteScalar(), typeof(T));
            public object ExecuteScalar() => command.ExecuteScalar();
            public void ExecuteNonQuery() => command.ExecuteNonQuery();
            /// <summary>
            /// A null value is passed as DBNull.Value so the parameter binds SQL NULL and is not
            /// left without a value.
            /// </summary>
            public void AddParameter(string name, object value) => command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            public void Dispose() => command.Dispose();
        }

        private sealed class Reader(SqliteDataReader reader) : ISQLiteReader
        {
            public bool Read() => reader.Read();
            public object GetValue(int index) => reader.GetValue(index);
            public object GetValue(string name) => reader[name];
            public int FieldCount => reader.FieldCount;
            public void Dispose() => reader.Dispose();
        }
    }
}
