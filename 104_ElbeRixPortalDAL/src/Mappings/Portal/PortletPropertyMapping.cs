/*
 * Maps PortletProperty as a required key and value pair.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortletPropertyMapping : ClassMap<PortletProperty>
    {
        public PortletPropertyMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.PropertyKey)
                .Length(256)
                .Not.Nullable();

            // Values may run to 10000 characters; keys to 256.
            Map(x => x.PropertyValue)
                .Length(10000)
                .Not.Nullable();
        }
    }
}
