/*
 * Disposable connection that creates commands from SQL text and starts transactions.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteConnection : IDisposable
    {
        ISQLiteCommand CreateCommand(String commandText);
        ISQLiteTransaction BeginTransaction();
    }
}
