using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    /// <summary>
    /// A step of this plug-in's own migrations, as its package runs them.
    /// </summary>
    public interface ITablePluginMigration : IPluginMigration
    {
    }
}
