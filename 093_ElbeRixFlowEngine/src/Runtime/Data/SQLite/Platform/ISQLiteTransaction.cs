/*
 * Disposable transaction ended by either Commit or Rollback.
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
