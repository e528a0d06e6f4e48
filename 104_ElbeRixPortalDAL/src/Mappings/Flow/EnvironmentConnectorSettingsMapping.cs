/*
 * Maps EnvironmentConnectorSettings with a composite identity of EnvironmentId, ConnectorId and
 * Setting, which is why the entity overrides Equals and GetHashCode. Value is the only column
 * outside the key. Environment is read through the same EnvironmentId column.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class EnvironmentConnectorSettingsMapping : ClassMap<EnvironmentConnectorSettings>
    {
        public EnvironmentConnectorSettingsMapping()
        {
            CompositeId()
                .KeyProperty(x => x.EnvironmentId, "EnvironmentId")
                .KeyProperty(x => x.ConnectorId, "ConnectorId")
                .KeyProperty(x => x.Setting, "Setting");
                
            Map(x => x.EnvironmentId);
            Map(x => x.ConnectorId);
            Map(x => x.Setting);
            Map(x => x.Value);
            References(x => x.Environment, "EnvironmentId").Not.Nullable();
        }
    }
}
