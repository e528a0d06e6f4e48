/*
 * Copies title and description from a DTO onto a navigation item entity. When the DTO carries a
 * role list, it also makes the item's role links match that list: missing paths are added and
 * links whose path is no longer listed are removed. The same entity instance is returned.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services;

public class NavigationItemPropertyUpdater : INavigationItemPropertyUpdater
{
    public NavigationItem Update(NavigationItem navigationItem, NavigationItemDto navigationItemDto)
    {
        navigationItem.Title = navigationItemDto.Title;
        navigationItem.Description = navigationItemDto.Description;

        // A null FlowRoles leaves the links untouched. An empty list removes every link.
        if (navigationItemDto.FlowRoles != null)
        {
            foreach (var flowRole in navigationItemDto.FlowRoles)
            {
                // A path that appears twice in the DTO is added only once, because the first add
                // makes the second lookup find it.
                if (navigationItem.FlowRoleToNavigationItems.FirstOrDefault(x => x.RolePath == flowRole) == null)
                {
                    navigationItem.FlowRoleToNavigationItems.Add(new FlowRoleToNavigationItem()
                    {
                        RolePath = flowRole,
                        NavigationItemId = navigationItem.Id
                    });
                }
            }

            // Ids are collected first and removed in a later loop, because removing from the
            // collection while enumerating it would break the enumeration.
            var toDeleteIds = new List<int>();

            foreach (var flowGroupEntity in navigationItem.FlowRoleToNavigationItems)
            {
                if (navigationItemDto.FlowRoles.FirstOrDefault(x => x == flowGroupEntity.RolePath) == null)
                {
                    toDeleteIds.Add(flowGroupEntity.Id);
                }
            }

            foreach (var flowGroupEntityToBeRemoved in
                     toDeleteIds.Select(deleteId => navigationItem.FlowRoleToNavigationItems.Single(x => x.Id == deleteId)))
            {
                navigationItem.FlowRoleToNavigationItems.Remove(flowGroupEntityToBeRemoved);
            }
        }

        return navigationItem;
    }
}
