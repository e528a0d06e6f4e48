/*
 * Disposable SQLite connection that creates commands from SQL text and begins transactions.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteConnection : IDisposable
    {
        ISQLiteCommand CreateCommand(string commandText);
        ISQLiteTransaction BeginTransaction();
    }
}
