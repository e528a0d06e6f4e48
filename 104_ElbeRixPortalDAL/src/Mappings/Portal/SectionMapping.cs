/*
 * Maps Section: its order, the containers it owns keyed by SectionId, and its tab.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class SectionMapping : ClassMap<Section>
    {
        public SectionMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.OrderId);

            // Foreign keys
            HasMany(x => x.PortletContainers)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("SectionId");

            // ReadOnly, so TabId is written only through Tab's Sections collection.
            References(x => x.Tab, "TabId")
                .Unique()
                .ReadOnly();
        }
    }
}
