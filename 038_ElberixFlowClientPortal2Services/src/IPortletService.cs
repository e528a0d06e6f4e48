/*
 * Declares portlet operations: lookup by plugin codes, position updates, reading a portlet's data
 * source configuration in standard or general form, and copying a portlet into a container, where
 * the container id may be null.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using System.Collections.Generic;
  using System.Text.Json;
  using AutoMapper;
  using Elberix.Flow.Client.Portal2.DAL.Entities;
  using Elberix.Flow.Client.Portal2.Dto;
  using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

  public interface IPortletService
  {
    IEnumerable<PortletBaseDto> GetPortletsByPluginCode(IEnumerable<string> pluginCodes);

    void UpdatePositions(PortletDto portletDto);

    StandardDataSourceConfiguration GetStandardDataSourceConfiguration(int id);

    IDataSourceConfiguration GetDataSourceConfiguration(int id);

    PortletDto CopyTo(PortletDto originalPortlet, int? portletContainerId);
  }
}
