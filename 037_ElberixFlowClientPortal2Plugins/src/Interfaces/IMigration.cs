/*
 * A migration step with a timestamp and an action to run.
 */
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    public interface IMigration
    {
        int MigrationTimeStamp { get; }
        void Execute();
    }
}
