/*
 * Maps Portal: its Guid code stored as a string, a title of up to 256 characters, and tabs and
 * properties keyed by PortalId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortalMapping : ClassMap<Entities.Portal.Portal>
    {
        public PortalMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.Code)
                .CustomType<StringBackedGuidUserType>();

            Map(x => x.Title)
                .Length(256);

            // Foreign keys
            HasMany(x => x.Tabs)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortalId");

            // AllDeleteOrphan here and on Tabs: saves and deletes cascade to children, and an item
            // removed from the list is deleted.
            HasMany(x => x.Properties)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortalId");
        }
    }
}
