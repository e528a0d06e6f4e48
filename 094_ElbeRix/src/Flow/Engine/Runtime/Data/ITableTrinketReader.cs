/*
 * Disposable reader over table rows whose current row is read through the inherited record
 * members.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketReader : ITableTrinketRecord, IDisposable
    {
        bool Read();
    }
}
