/*
 * Maps navigation items, each owning its portlet containers and role links through one-to-many
 * collections keyed by NavigationItemId.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;
using Entities;
using FluentNHibernate.Mapping;

public class NavigationItemMapping : ClassMap<NavigationItem>
{
    public NavigationItemMapping()
    {
        Cache.ReadWrite();
        Table("NavigationItem");
        Id(x => x.Id).Unique();
        Map(x => x.UniqueIdentifier).Length(256);
        Map(x => x.Title).Not.Nullable().Length(256);
        Map(x => x.Description).Nullable().Length(10000);
        Map(x => x.OrderId);
        Map(x => x.ParentId);

        // AllDeleteOrphan saves, updates and deletes the children with the item, and deletes a
        // child removed from the collection; the role links below work the same way.
        HasMany(x => x.PortletContainers).Cascade
            .AllDeleteOrphan()
            .KeyColumn("NavigationItemId");
        HasMany(x => x.FlowRoleToNavigationItems).Cascade
            .AllDeleteOrphan()
            .KeyColumn("NavigationItemId");
    }
}
