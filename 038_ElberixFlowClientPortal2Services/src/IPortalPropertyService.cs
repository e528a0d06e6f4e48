/*
 * Declares reading all portal properties as DTOs and updating one setting by key with a string
 * value.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto.Settings;
  using System.Collections.Generic;

  public interface IPortalPropertyService
  {
    IEnumerable<PortalPropertyDto> GetProperties();

    void UpdateSetting(string propertyKey, string propertyValue);
  }
}
