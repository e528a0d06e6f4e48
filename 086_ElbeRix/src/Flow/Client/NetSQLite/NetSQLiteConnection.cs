/*
 * Adapts an IDbConnection to ISQLiteConnection and remembers the transaction begun last, so
 * commands created while it is still open join it without the caller passing it. Dispose closes
 * and disposes the connection once and nulls the field.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.NetSQLite
{
    internal class NetSQLiteConnection : ISQLiteConnection
    {
        private IDbConnection _connection;
        private NetSQLiteTransaction _transaction;

        public NetSQLiteConnection(IDbConnection connection)
        {
            _connection = connection;
        }

        public ISQLiteTransaction BeginTransaction()
        {
            _transaction = new NetSQLiteTransaction(_connection.BeginTransaction());
            return _transaction;
        }

        public ISQLiteCommand CreateCommand(string commandText)
        {
            IDbCommand command = _connection.CreateCommand();
            command.CommandText = commandText;
            // Once that transaction is committed, rolled back or disposed, new commands run
            // outside any transaction.
            if (_transaction != null && !_transaction.IsConsumed)
            {
                command.Transaction = _transaction.Inner;
            }
            return new NetSQLiteCommand(command);
        }

        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
