/*
 * Maps the link between a navigation item and a role path to columns, with read-write second-level
 * caching.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;

public class FlowRoleToNavigationItemMapping : ClassMap<FlowRoleToNavigationItem>
{
    public FlowRoleToNavigationItemMapping() 
    {
        Cache.ReadWrite();
        Id(x => x.Id).Unique();
        Map(x => x.NavigationItemId);
        Map(x => x.RolePath);
    }
}
