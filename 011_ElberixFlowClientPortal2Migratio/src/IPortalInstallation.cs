/*
 * Contract for a component that performs installation through one Install call.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public interface IPortalInstallation
    {
        void Install();
    }
}
