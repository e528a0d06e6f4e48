/*
 * Disposable row cursor: Read advances it, GetValue reads a column by index or name, and
 * FieldCount gives the column count.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLiteReader : IDisposable
    {
        Boolean Read();
        Object GetValue(Int32 index);
        Object GetValue(String name);
        Int32 FieldCount { get;}
    }
}
