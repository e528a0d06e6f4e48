/*
 * Disposable SQL command run as a query, a typed or untyped scalar, or a non-query, with named
 * parameters added through AddParameter.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteCommand : IDisposable
    {
        ISQLiteReader ExecuteQuery();
        T ExecuteScalar<T>();
        Object ExecuteScalar();
        void ExecuteNonQuery();
        void AddParameter(String name, Object value);
    }
}
