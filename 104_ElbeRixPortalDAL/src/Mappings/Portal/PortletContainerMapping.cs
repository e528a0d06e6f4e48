/*
 * Maps PortletContainer: the Guid code stored as a string, required titles and size, header
 * colours, layout, grid width, the portlets it owns and the section it belongs to.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class PortletContainerMapping : ClassMap<PortletContainer>
    {
        public PortletContainerMapping()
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

            Map(x => x.Width)
                .Not.Nullable();

            Map(x => x.Height)
                .Not.Nullable();

            Map(x => x.OrderId);

            Map(x => x.IsHeaderDisabled);

            // Header colours are kept as strings of up to 128 characters.
            Map(x => x.HeaderColor)
                .Length(128);

            Map(x => x.HeaderTextColor)
                .Length(128);

            Map(x => x.Layout)
                .CustomType<PortletContainerLayout>();

            Map(x => x.GridColumnWidth);

            // Foreign keys
            HasMany(x => x.Portlets)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("PortletContainerId");

            // The SectionId reference is ReadOnly, so this side never inserts or updates the
            // column; it is written through Section's PortletContainers collection.
            References(x => x.Section, "SectionId")
                .Unique()
                .ReadOnly();
        }
    }
}
