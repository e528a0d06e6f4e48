/*
 * Adapts an ADO.NET connection to the engine's SQLite interfaces. It wraps each transaction,
 * command and reader in a private record that forwards every call. The connection keeps the
 * transaction begun last and attaches it to each command created while that transaction still has
 * a connection. Dispose closes the connection before running the clean-up action.
 */
using System.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.NetSQLite.Standard
{
    /// <summary>
    /// The engine's SQLite connection over an ADO.NET connection to the database file at a disk
    /// path; commands join the last transaction begun until it ends. Disposing closes the
    /// connection and runs the given clean-up.
    /// </summary>
    public class NetSQLiteConnection(IDbConnection connection, IDiskPath diskPath, Action onDispose) : ISQLiteConnection
    {
        private Transaction _transaction;

        public IDiskPath DiskPath => diskPath;

        /// <summary>
        /// Beginning a transaction replaces the one kept before, so new commands join only the
        /// latest.
        /// </summary>
        public ISQLiteTransaction BeginTransaction() => _transaction = new Transaction(connection.BeginTransaction());

        public ISQLiteCommand CreateCommand(string commandText)
        {
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            // A transaction whose Connection reads null is skipped, and the command then runs
            // without a transaction.
            if (_transaction is { Inner.Connection: not null })
            {
                command.Transaction = _transaction.Inner;
            }

            return new Command(command);
        }

        public void Dispose()
        {
            connection.Dispose();
            onDispose();
        }

        private sealed record Transaction(IDbTransaction Inner) : ISQLiteTransaction
        {
            public void Commit() => Inner.Commit();
            public void Rollback() => Inner.Rollback();
            public void Dispose() => Inner.Dispose();
        }

        private sealed record Command(IDbCommand Inner) : ISQLiteCommand
        {
            public ISQLiteReader ExecuteQuery() => new Reader(Inner.ExecuteReader());
            /// <summary>
            /// An unboxing cast: the result has to be exactly T. A long result read as int throws
            /// InvalidCastException, and a null result read as a non-nullable value type throws
            /// NullReferenceException.
            /// </summary>
            public T ExecuteScalar<T>() => (T)Inner.ExecuteScalar();
            public object ExecuteScalar() => Inner.ExecuteScalar();
            public void ExecuteNonQuery() => Inner.ExecuteNonQuery();

            public void AddParameter(string name, object value)
            {
                var parameter = Inner.CreateParameter();
                parameter.ParameterName = name;
                // A null value is stored as DBNull, the form ADO.NET uses for a database NULL.
                parameter.Value = value ?? DBNull.Value;
                Inner.Parameters.Add(parameter);
            }

            public void Dispose() => Inner.Dispose();
        }

        private sealed record Reader(IDataReader Inner) : ISQLiteReader
        {
            public bool Read() => Inner.Read();
            public object GetValue(int index) => Inner.GetValue(index);
            public object GetValue(string name) => Inner[name];
            public int FieldCount => Inner.FieldCount;
            public void Dispose() => Inner.Dispose();
        }
    }
}
