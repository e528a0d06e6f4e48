/*
 * Extends the hierarchical service for NavigationItemDto with a personalized item list that takes
 * an optional role list, and a lookup by unique identifier instead of numeric id.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using System.Collections.Generic;
  using AutoMapper;
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto;

  public interface IPersonalizedNavigationItemService : IHierarchicalEntityService<NavigationItemDto>
  {
    List<NavigationItemDto> GetPersonalizedItems(List<string> roles = null);

    NavigationItemDto Get(string uniqueIdentifier);
  }
}
