using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Filter.Migrations
{
    /// <summary>
    /// A step of this plug-in's own migrations, as its package runs them.
    /// </summary>
    public interface IFilterPluginMigration : IPluginMigration
    {
    }
}
