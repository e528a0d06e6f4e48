/*
 * AutoMapper profile declaring which type pairs the mapper may convert: entities to DTOs and
 * export DTOs, a few DTOs back to entities, and export DTOs back to DTOs. Each CreateMap registers
 * one direction only and pairs members by matching names, so a direction not declared here cannot
 * be mapped.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Dto.Settings;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
  /// <summary>
  /// The maps are registered once, when this profile is added to a mapper configuration.
  /// </summary>
  public class AutoMapping : Profile
  {
    public AutoMapping()
    {

      // NavigationItem -> NavigationItemDto
      CreateMap<NavigationItem, NavigationItemDto>();
      // NavigationItem -> NavigationItemExportDto
      CreateMap<NavigationItem, NavigationItemExportDto>();

      // PortalProperty -> PortalPropertyDto
      CreateMap<PortalProperty, PortalPropertyDto>();

      // PortletContainer -> PortletContainerDto
      CreateMap<PortletContainer, PortletContainerDto>();
      // PortletContainer -> PortletContainerExportDto
      CreateMap<PortletContainer, PortletContainerExportDto>();
      // Portlet -> PortletDto
      CreateMap<Portlet, PortletDto>();
      // PortletContainer -> PortletContainerExportDto
      CreateMap<PortletContainer, PortletContainerExportDto>();
      // Portlet -> PortletBaseDto
      CreateMap<Portlet, PortletBaseDto>();
      // Portlet -> PortletExportDto
      CreateMap<Portlet, PortletExportDto>();

      // Lov -> LovDto
      CreateMap<Lov, LovDto>();
      // LovBase -> LovBaseDto
      CreateMap<LovBase, LovBaseDto>();

      // CopiedPortletContainerDto -> PortletContainerDto
      CreateMap<CopiedPortletContainerDto, PortletContainerDto>();

      // Only these three types map from DTO back to entity; PortalProperty, PortletContainer and
      // LovBase have no reverse map here.
      CreateMap<NavigationItemDto, NavigationItem>();
      CreateMap<PortletDto, Portlet>();
      CreateMap<LovDto, Lov>();

      // ExportDto -> Dto
      CreateMap<NavigationItemExportDto, NavigationItemDto>();
      // Imported export DTOs become DTOs here; navigation items and portlets can then reach
      // entities through the maps above.
      CreateMap<PortletContainerExportDto, PortletContainerDto>();
      CreateMap<PortletExportDto, PortletDto>();

      CreateMap<DataSourceExecutionDto, Elberix.Flow.Client.Portal2.Dto.Datasources.DataSourceExecution>();
    }
  }
}
