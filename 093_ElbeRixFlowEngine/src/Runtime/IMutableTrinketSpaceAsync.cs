/*
 * Trinket space written asynchronously with cancellation: store one Trinket by name, or delete
 * every trinket.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IMutableTrinketSpaceAsync : ITrinketSpace
    {
        Task WriteAsync(string name, Trinket trinket, CancellationToken cancellationToken);
        Task DeleteAllTrinkets(CancellationToken cancellationToken);
    }
}
