using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Client.Glossary;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>
    /// SaveTreasure hands the caller's writer a stream to fill and returns the stored treasure.
    /// </summary>
    public interface ITreasurer : IReadonlyTreasurer
    {
        new Task<Stream> OpenTreasure(Treasure treasure);
        Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id);
        /// <summary>
        /// Fetches a treasure the connector holds so that it can be opened here.
        /// </summary>
        Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken);
    }
}
