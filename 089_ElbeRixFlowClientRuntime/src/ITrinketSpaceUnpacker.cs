/*
 * Rebuilds a trinket space asynchronously from its packed string form.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface ITrinketSpaceUnpacker
    {
        ValueTask<ITrinketSpace> Unpack(string packed);
    }
}
