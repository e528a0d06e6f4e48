/*
 * Runs work against an SQLite connection, sync or async, with or without a result, and each form
 * returns a task to await.
 */
using System;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public interface IFlowDatabaseService
    {
        Task Run(Action<ISQLiteConnection> func);
        Task Run(Func<ISQLiteConnection, Task> func);
        Task<T> Run<T>(Func<ISQLiteConnection, T> func);
        Task<T> Run<T>(Func<ISQLiteConnection, Task<T>> func);
    }
}
