/*
 * Declares applying an ordering, given as a NavigationItemOrderDto, to navigation items.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto;

  public interface INavigationItemOrderService
  {
    void Apply(NavigationItemOrderDto orderDto);
  }
}
