/*
 * Moves a navigation item to a new parent and position from a drag-and-drop request, then
 * renumbers its siblings around its new index.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services;

public class NavigationItemOrderService : INavigationItemOrderService
{
    private readonly IPortalUnitOfWork portalUnitOfWork;

    public NavigationItemOrderService(IPortalUnitOfWork portalUnitOfWork)
    {
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
    }

    public void Apply(NavigationItemOrderDto orderDto)
    {
        var currentNavigationItem = portalUnitOfWork.NavigationItemRepository.GetById(orderDto.Id);

        var parentId = orderDto.ParentId;
        // "e-drop-next" means the item was dropped beside the node given as ParentId, so that
        // node's own parent becomes the new parent.
        if (orderDto.DropIndicator == "e-drop-next" && parentId.HasValue)
        {
            parentId = portalUnitOfWork.NavigationItemRepository.GetById(orderDto.ParentId.Value).ParentId;
        }
        
        currentNavigationItem.ParentId = parentId;
        currentNavigationItem.OrderId = orderDto.Index;
        // This flush writes the new parent and index before the sibling query runs.
        portalUnitOfWork.Flush();

        var siblingsNavigationitems = portalUnitOfWork.NavigationItemRepository
            .Get().Where(x => x.ParentId == currentNavigationItem.ParentId)
            .ToList()
            .Where(x => x.Id != currentNavigationItem.Id)
            .OrderBy(x => x.OrderId)
            .ToList();

        // Siblings are renumbered from 0 in their old order, skipping the moved item's index. With
        // Index 1 and siblings at 0, 3 and 5, they become 0, 2 and 3.
        var order = 0;
        foreach (var siblingsNavigationitem in siblingsNavigationitems)
        {
            if (currentNavigationItem.OrderId == order)
            {
                order++;
            }
            siblingsNavigationitem.OrderId = order++;
        }
        
        portalUnitOfWork.Flush();
    }
}
