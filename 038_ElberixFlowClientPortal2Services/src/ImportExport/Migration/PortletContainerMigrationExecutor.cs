/*
 * Lays out the portlet containers of one section side by side in a single row. Containers are
 * sorted by OrderId, and each gets a SwitchSize whose column starts where the previous container's
 * width ended. The container migration service then does the actual conversion, and containers
 * that end up with no portlets are dropped.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System.Collections.Generic;
using System.Linq;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class PortletContainerMigrationExecutor
        : IPortletContainerMigrationExecutor
    {
        private readonly IPortletContainerMigrationService portletContainerMigrationService;

        public PortletContainerMigrationExecutor(IPortletContainerMigrationService portletContainerMigrationService)
        {
            this.portletContainerMigrationService = portletContainerMigrationService;
        }

        public IList<PortletContainerExportDto> Map(IEnumerable<Portal1Dto.ExportDto<Portal1Dto.PortletContainerExportDto>> containers)
        {
            List<PortletContainerExportDto> portletContainers = new();

            if (containers == null)
            {
                return portletContainers;
            }

            // Sorting first makes the column positions follow OrderId rather than the order the
            // containers arrive in.
            List<Portal1Dto.ExportDto<Portal1Dto.PortletContainerExportDto>> sortedContainers = containers.OrderBy(x => x.Data.OrderId).ToList();

            int colOffset = 0;
            foreach (Portal1Dto.ExportDto<Portal1Dto.PortletContainerExportDto> container in sortedContainers)
            {
                // Row is 0 for every container here, and SectionMergeExecutor later shifts the
                // rows down per section. For example, widths 4, 6 and 2 give columns 0, 4 and 10.
                SwitchSize switchSizes = new(container.Data.Height, container.Data.Width, 0, colOffset);

                // The offset advances before mapping, so it also advances for containers that are
                // dropped below, and an empty container still takes up its width.
                colOffset += container.Data.Width;

                PortletContainerExportDto portletContainer = portletContainerMigrationService.Map(container, switchSizes);
                if (portletContainer.Portlets.Any())
                {
                    portletContainers.Add(portletContainer);
                }
            }
            return portletContainers;
        }
    }
}
