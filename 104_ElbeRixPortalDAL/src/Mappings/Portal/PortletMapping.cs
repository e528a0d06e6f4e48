/*
 * Maps Portlet: the Guid code stored as a string, required title, internal name and type name,
 * content text, configuration, order and data source type, five child lists keyed by PortletId,
 * and the owning container.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortletMapping : ClassMap<Portlet>
    {
        public PortletMapping()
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

            Map(x => x.PortletType)
                .Length(256)
                .Not.Nullable();

            Map(x => x.Content)
                .Length(10000);

            // No length is given for Configuration here, unlike Content.
            Map(x => x.Configuration);

            Map(x => x.OrderId);

            Map(x => x.DataSourceType)
                .CustomType<DataSourceType>();

            // Each child list is saved and deleted with the portlet, removed items are deleted,
            // and BatchSize(25) loads the list for up to 25 portlets in one query.
            HasMany(x => x.Commands)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletId")
                .BatchSize(25);

            HasMany(x => x.Senders)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletId")
                .BatchSize(25);

            HasMany(x => x.Properties)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletId")
                .BatchSize(25);

            HasMany(x => x.Queries)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletId")
                .BatchSize(25);

            HasMany(x => x.Workflows)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletId")
                .BatchSize(25);

            // Unlike the Section and Tab references, this one is not ReadOnly, so the portlet
            // writes PortletContainerId itself as well.
            References(x => x.PortletContainer, "PortletContainerId")
                .Unique();
        }
    }
}
