/*
 * Maps a portlet container's layout (size, grid row and column, order, type, header options) and
 * its owning navigation item, with its portlets cascaded.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;
using Enums;

public class PortletContainerMapping : ClassMap<PortletContainer>
{
    public PortletContainerMapping() 
    {
        Cache.ReadWrite();
        Id(x => x.Id).Unique();
        Map(x => x.SizeX);
        Map(x => x.SizeY);
        Map(x => x.Row);
        Map(x => x.Col);
        Map(x => x.OrderId);
        // Passing the enum type itself to CustomType stores the enum's numeric value rather than
        // its name.
        Map(x => x.Type).CustomType<PortletContainerType>();
        Map(x => x.Title);
        Map(x => x.AutoHideHeader);
        Map(x => x.HeaderVisibility);
        Map(x => x.NavigationItemId);
        // Portlets are saved and deleted with the container, and removing one from the collection
        // deletes it.
        HasMany(x => x.Portlets).Cascade
            .AllDeleteOrphan()
            .KeyColumn("PortletContainerId");
    }
}
