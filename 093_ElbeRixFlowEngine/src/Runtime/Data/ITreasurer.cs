using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// SaveTreasure hands the caller's writer a stream to fill and returns the stored treasure.
    /// </summary>
    public interface ITreasurer
    {
        Task<Stream> OpenTreasure(Treasure treasure);
        Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, Guid id);
    }
}
