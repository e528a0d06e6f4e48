/*
 * Maps ConnectorTypes, which ConnectorMapping references through TypeId, with its id and type
 * name.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class TypeConnectorMapping : ClassMap<ConnectorTypes>
    {
        public TypeConnectorMapping()
        {
            Id(x => x.Id)
              .Unique();
            Map(x => x.TypeName);

        }
    }
}
