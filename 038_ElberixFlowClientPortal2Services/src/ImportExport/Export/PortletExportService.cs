/*
 * Exports single portlets. Each one is wrapped in a copy of its portlet container, which becomes
 * its own BaseExportDto. The container's layout and header settings are reset to fixed values, and
 * every other portlet in it is removed. All other export behavior comes from
 * ContainerExportService.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Export;

public class PortletExportService(
    IMapper mapper,
    IPortalUnitOfWork portalUnitOfWork,
    IPluginPackageService pluginPackageService,
    IWorkflowService workflowService,
    IConnectorService connectorService,
    INcJsonConverter ncJsonConverter)
    : ContainerExportService(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter)
{
    protected override void AggregateData(IList<BaseExportDto> portletsContainer, IList<BaseExportInput> inputs)
    {
        foreach (var input in inputs)
        {
            // A new wrapper is made for each input, but it is added only when the portlet
            // qualifies.
            var portletContainerDto = new BaseExportDto();
            var portletFromDb = PortalUnitOfWork.PortletRepository.GetById(input.Id);

            // Inputs with no portlet, or with a PortletContainerId of 0, are skipped without
            // error. The output can therefore be shorter than the inputs.
            if (portletFromDb != null && portletFromDb.PortletContainerId != 0)
            {
                var portletContainer = PortalUnitOfWork.PortletContainerRepository.GetById(portletFromDb.PortletContainerId);
                var portletContainerExportDto = Mapper.Map<PortletContainerExportDto>(portletContainer);

                // A container can hold several portlets. For example, if it holds portlets 4, 7
                // and 9 and the input is 7, only portlet 7 is kept.
                var portlets = portletContainerExportDto.Portlets
                    .Where(port => port.Id == portletFromDb.Id)
                    .ToList();

                portletContainerExportDto.Portlets = portlets;

                // The container's own placement and header settings are replaced with these
                // constant values. The exported container therefore does not carry the original
                // title, order, column or row.
                portletContainerExportDto.AutoHideHeader = null;
                portletContainerExportDto.HeaderVisibility = Elberix.Flow.Client.Portal2.DAL.Enums.HeaderVisibility.VISIBLE;
                portletContainerExportDto.Type = Elberix.Flow.Client.Portal2.DAL.Enums.PortletContainerType.NormalHeaderless;
                portletContainerExportDto.Title = string.Empty;
                portletContainerExportDto.OrderId = 0;
                portletContainerExportDto.Col = 0;
                portletContainerExportDto.Row = -1;

                portletContainerDto.PortletContainers.Add(portletContainerExportDto);
                portletsContainer.Add(portletContainerDto);
            }
        }
    }
}
