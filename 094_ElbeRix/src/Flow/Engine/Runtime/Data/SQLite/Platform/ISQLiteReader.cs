/*
 * Disposable row reader that steps through rows with Read and returns values by column index or
 * name.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteReader : IDisposable
    {
        bool Read();
        object GetValue(int index);
        object GetValue(string name);
        int FieldCount { get; }
    }
}
