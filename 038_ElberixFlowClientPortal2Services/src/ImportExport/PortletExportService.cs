/*
 * Exports single portlets by wrapping each one in a copy of its parent container that holds only
 * that portlet. The container's layout is reset to fixed values, so each entry takes the
 * container-shaped form that BaseExportDto carries. Inputs are handled independently, one entry
 * per portlet found.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PortletExportService : ContainerExportService
    {
        public PortletExportService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService,
            IWorkflowService workflowService, IConnectorService connectorService, INcJsonConverter ncJsonConverter)
            : base(mapper, portalUnitOfWork, pluginPackageService, 
                  workflowService, connectorService, ncJsonConverter)
        {
        }

        protected override void AggregateData(IList<BaseExportDto> portletsContainer, IList<BaseExportInput> inputs)
        {
            foreach (var input in inputs)
            {
                var portletContainer = new BaseExportDto();
                var portletFromDb = portalUnitOfWork.PortletRepository.GetById(input.Id);

                // Portlets that are not found, or that have container id 0, are skipped without an
                // entry.
                if (portletFromDb is not null && portletFromDb.PortletContainerId != 0)
                {
                    var parentPortletContainerFromDb = portalUnitOfWork.PortletContainerRepository.GetById(portletFromDb.PortletContainerId);
                    var parentPortletContainer = mapper.Map<PortletContainerExportDto>(parentPortletContainerFromDb);

                    // Drops the container's other portlets; if two inputs share a container, each
                    // gets its own one-portlet copy.
                    var portlet = parentPortletContainer.Portlets.Where(port => port.Id == portletFromDb.Id).ToList();
                    parentPortletContainer.Portlets = portlet;

                    // Layout fields are replaced with fixed values so the copy carries none of the
                    // source container's header, type, title or grid position.
                    parentPortletContainer.AutoHideHeader = null;
                    parentPortletContainer.HeaderVisibility = DAL.Enums.HeaderVisibility.VISIBLE;
                    parentPortletContainer.Type = DAL.Enums.PortletContainerType.DIV;
                    parentPortletContainer.Title = string.Empty;
                    parentPortletContainer.OrderId = 0;
                    parentPortletContainer.Col = 0;
                    parentPortletContainer.Row = -1;

                    // Each kept portlet gets its own BaseExportDto holding exactly one container.
                    portletContainer.PortletContainers.Add(parentPortletContainer);
                    portletsContainer.Add(portletContainer);
                }
            }
        }
    }
}
