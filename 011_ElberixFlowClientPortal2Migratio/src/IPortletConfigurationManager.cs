/*
 * Contract with one parameterless method, EnsureConfigurations, for portlet configuration setup.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public interface IPortletConfigurationManager
    {
        void EnsureConfigurations();
    }
}
