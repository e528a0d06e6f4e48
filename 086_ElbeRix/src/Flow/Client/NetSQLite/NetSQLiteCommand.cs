/*
 * Adapts an ADO.NET IDbCommand to ISQLiteCommand by forwarding each call to it; ExecuteQuery wraps
 * the reader in NetSQLiteReader so callers stay on the platform interfaces. The wrapper owns the
 * command: Dispose disposes it once and nulls the field.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.NetSQLite
{
    internal class NetSQLiteCommand : ISQLiteCommand
    {
        private IDbCommand _command;

        public NetSQLiteCommand(IDbCommand command)
        {
            _command = command;
        }

        public void Dispose()
        {
            if (_command != null)
            {
                _command.Dispose();
                _command = null;
            }
        }

        public object ExecuteScalar()
        {
            return _command.ExecuteScalar();
        }

        public T ExecuteScalar<T>()
        {
            // Casts the boxed result directly, so a type mismatch throws InvalidCastException and
            // a null result throws when T is a value type.
            return (T)_command.ExecuteScalar();
        }

        public ISQLiteReader ExecuteQuery()
        {
            return new NetSQLiteReader(_command.ExecuteReader());
        }

        public void ExecuteNonQuery()
        {
            _command.ExecuteNonQuery();
        }

        public void AddParameter(string name, object value)
        {
            IDbDataParameter param = _command.CreateParameter();
            param.ParameterName = name;
            param.Value = value;
            _command.Parameters.Add(param);
        }
    }
}
