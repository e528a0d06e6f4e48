/*
 * Treasurer that stores nothing: downloading completes at once without doing any work, while
 * opening, checking or saving a treasure throws NotSupportedException. The private constructor
 * means callers use the shared Instance.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Engine.Runtime.Data;

class NoTreasurer : ITreasurer, IReadonlyTreasurer
{
    NoTreasurer()
    {
    }

    public Task DownloadTreasure(ConnectorId connectorId, TreasureId treasureId, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task<Stream> OpenTreasure(Treasure treasure)
    {
        throw new NotSupportedException();
    }

    public ValueTask<bool> ContainsTreasure(Treasure treasure)
    {
        throw new NotSupportedException();
    }

    public Task<Treasure> SaveTreasure(Func<Stream, ValueTask> writer, TreasureId id)
    {
        throw new NotSupportedException();
    }

    public static NoTreasurer Instance { get; } = new();
}
