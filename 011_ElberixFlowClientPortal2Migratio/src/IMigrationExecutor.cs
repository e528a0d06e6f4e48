/*
 * Contract for a component that runs migrations through one Execute call.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public interface IMigrationExecutor
    {
        void Execute();
    }
}
