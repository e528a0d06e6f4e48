using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    /// <summary>
    /// A step of this plug-in's own migrations, as its package runs them.
    /// </summary>
    public interface IProcessOverviewPluginMigration : IPluginMigration
    {
    }
}
