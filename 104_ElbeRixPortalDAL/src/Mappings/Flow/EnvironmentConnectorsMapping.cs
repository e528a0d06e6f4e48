/*
 * Maps EnvironmentConnectors with an id and the two id columns as plain properties. It also maps
 * required references to Environments and Connectors, read through those same two columns.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class EnvironmentConnectorsMapping : ClassMap<EnvironmentConnectors>
    {
        public EnvironmentConnectorsMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.EnvironmentId);
            Map(x => x.ConnectorId);
            References(x => x.Environment, "EnvironmentId").Not.Nullable();
            References(x => x.Connector, "ConnectorId").Not.Nullable();
        }
    }
}
