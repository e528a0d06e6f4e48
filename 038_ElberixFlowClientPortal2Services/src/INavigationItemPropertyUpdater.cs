/*
 * Declares applying the values of a NavigationItemDto to a NavigationItem entity and returning the
 * updated entity.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using AutoMapper;
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto;

  public interface INavigationItemPropertyUpdater
  {
    NavigationItem Update(NavigationItem navigationItem, NavigationItemDto navigationItemDto);
  }
}
