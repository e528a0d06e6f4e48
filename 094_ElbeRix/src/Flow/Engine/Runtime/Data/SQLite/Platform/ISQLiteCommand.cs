/*
 * Disposable SQLite command that runs queries, scalar reads or non-queries, and accepts named
 * parameters.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteCommand : IDisposable
    {
        ISQLiteReader ExecuteQuery();
        T ExecuteScalar<T>();
        void ExecuteNonQuery();
        void AddParameter(string name, Object value);
    }
}
