/*
 * Row cursor advanced asynchronously by Read; it is disposable and inherits the record accessors.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITableTrinketReader : ITableTrinketRecord, IDisposable
    {
        ValueTask<Boolean> Read();
    }
}
