/*
 * Maps Tab: the Guid code stored as a string, required title and internal name, optional
 * description, order, refresh time, and sections and flow groups keyed by TabId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class TabMapping : ClassMap<Tab>
    {
        public TabMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.Code)
                .CustomType<StringBackedGuidUserType>();

            Map(x => x.Title)
                .Length(256)
                .Not.Nullable();

            Map(x => x.InternalName)
                .Length(256)
                .Not.Nullable();

            Map(x => x.Description)
                .Length(10000)
                .Nullable();

            Map(x => x.OrderId);

            Map(x => x.TimeWithoutRefresh);

            // Foreign keys
            HasMany(x => x.Sections)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("TabId");

            // Flow groups are saved and deleted with the tab, and removed ones are deleted.
            HasMany(x => x.FlowGroups)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("TabId");
        }
    }
}
