/*
 * Disposable transaction handle that offers commit and rollback.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteTransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }
}
