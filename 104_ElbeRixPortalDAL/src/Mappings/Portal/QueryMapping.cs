/*
 * Maps Query: a Guid Id, the query text and a connector name.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class QueryMapping : ClassMap<Query>
    {
        public QueryMapping()
        {
            // Assigned means NHibernate never generates the Id; the Guid must be set before saving
            // and is stored as a 36-character string.
            Id(entity => entity.Id)
                .Length(36)
                .GeneratedBy.Assigned()
                .CustomType<StringBackedGuidUserType>();

            Map(x => x.Value)
                .Length(10000);

            Map(x => x.ConnectorName);
        }
    }
}
