/*
 * Wraps an IDbTransaction and records whether it is finished: Commit, Rollback and Dispose each
 * set the consumed flag after the inner call returns. NetSQLiteConnection reads IsConsumed and
 * Inner to decide whether new commands join the transaction.
 */
using System.Data;
using Microsoft.Data.Sqlite;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.NetSQLite
{
    internal class NetSQLiteTransaction : ISQLiteTransaction
    {
        private readonly IDbTransaction _transaction;

        private bool _consumed;

        public NetSQLiteTransaction(IDbTransaction transaction)
        {
            _transaction = transaction;
        }

        public IDbTransaction Inner
        {
            get
            {
                return _transaction;
            }
        }

        public bool IsConsumed
        {
            get
            {
                return _consumed;
            }
        }

        public void Commit()
        {
            _transaction.Commit();
            // The flag is set only after the call returns, so a Commit that throws leaves
            // IsConsumed false.
            _consumed = true;
        }

        public void Dispose()
        {
            _transaction.Dispose();
            _consumed = true;
        }

        public void Rollback()
        {
            _transaction.Rollback();
            _consumed = true;
        }
    }
}
