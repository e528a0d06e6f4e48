/*
 * Defines a contract with one parameterless Execute method returning nothing.
 */
namespace ElbeRix.Portal.MigrationEngine.Installation
{
    public interface IInstallationExecutor
    {
        void Execute();
    }
}
