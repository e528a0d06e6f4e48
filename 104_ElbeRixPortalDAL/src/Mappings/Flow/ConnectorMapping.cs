/*
 * Maps Connectors to NHibernate: the id, the name column, and a required many-to-one to its
 * connector type through the TypeId column.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class ConnectorMapping : ClassMap<Connectors>
    {
        public ConnectorMapping()
        {
            Id(x => x.Id)
             .Unique();
            Map(x => x.Name);

            References(x => x.TypeConnector, "TypeId").Not.Nullable();
        }
    }
}
