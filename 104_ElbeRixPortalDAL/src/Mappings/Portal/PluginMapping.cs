using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    /// <summary>
    /// Maps Plugin to its table; Code and Description must be non-null, so inserting a plugin
    /// without them fails at the database.
    /// </summary>
    public class PluginMapping : ClassMap<Plugin>
    {
        public PluginMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.Code)
                .Not.Nullable();

            Map(x => x.Description)
                .Not.Nullable();

            Map(x => x.State).CustomType<PluginState>();

            Map(x => x.Type).CustomType<PluginType>();

            // the plug-in packages insert their rows without it: a new plug-in is not redrawn
            Map(x => x.IsRedrawable).Not.Nullable().Default("0");

            // Foreign keys
            HasMany(x => x.Commands)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PluginId");
        }
    }
}
