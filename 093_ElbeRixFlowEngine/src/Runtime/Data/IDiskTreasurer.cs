/*
 * Treasurer that can map a Treasure to an IDiskPath, optionally creating its directory;
 * CanGetPaths reports availability.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface IDiskTreasurer : ITreasurer
    {
        ValueTask<IDiskPath> GetPath(Treasure treasure, bool createDirectory);
        bool CanGetPaths();
    }
}
