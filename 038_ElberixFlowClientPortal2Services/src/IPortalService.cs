/*
 * Declares a single check that reports whether a portal exists.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto;
  using Elberix.Flow.Client.Portal2.Dto.Roles;

  public interface IPortalService
  {
    bool Exists();
  }
}
