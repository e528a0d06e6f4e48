/*
 * Converts one Portal container export into a Portal2 portlet container. Title, size and position
 * are copied from the given SwitchSize, and the portlets are mapped through the portlet migration
 * executor. Header visibility and container type are then derived from the mapped portlets, while
 * OrderId and AutoHideHeader stay at their defaults.
 */
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System.Linq;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class PortletContainerMigrationService
        : IPortletContainerMigrationService
    {
        private readonly IPortletMigrationExecutor portletMigrationExecutor;

        public PortletContainerMigrationService(IPortletMigrationExecutor portletMigrationExecutor)
        {
            this.portletMigrationExecutor = portletMigrationExecutor;
        }

        public PortletContainerExportDto Map(Portal1Dto.ExportDto<Portal1Dto.PortletContainerExportDto> container, SwitchSize size)
        {
            PortletContainerExportDto portletContainer = new()
            {
                Title = container.Data.Title,
                SizeX = size.SizeX,
                SizeY = size.SizeY,
                Row = size.Row,
                Col = size.Col,
                OrderId = default,
                AutoHideHeader = default,
                HeaderVisibility = HeaderVisibility.VISIBLE,
                Portlets = portletMigrationExecutor.Map(container.Data.Children)
            };

            // The Count > 0 check matters because All returns true on an empty list, and without
            // it an empty container would get an auto-hiding header.
            bool allKpiPortlets = portletContainer.Portlets.Count > 0 && portletContainer.Portlets.All(portlet => portlet.PortletType == "Kpi");

            if (allKpiPortlets)
            {
                portletContainer.HeaderVisibility = HeaderVisibility.AUTO_HIDE;
            }

            // Type is set after the portlets are mapped because it depends on how many portlets
            // survived mapping, not on how many the source had.
            portletContainer.Type = MapPortletType(container, portletContainer.Portlets.Count);

            return portletContainer;
        }

        private PortletContainerType MapPortletType(Portal1Dto.ExportDto<Portal1Dto.PortletContainerExportDto> container, int count)
        {
            // With zero or one portlet, or with a layout other than the exact strings Tab, Row or
            // Grid, the enum's default is returned. For example, three portlets with layout "Row"
            // give ROW, but one portlet with "Tab" gives the default.
            bool tooManyPortlets = count > 1;
            PortletContainerType type = default;

            if (tooManyPortlets)
            {
                switch (container.Data.Layout)
                {
                    case "Tab":
                        type = PortletContainerType.TAB;
                        break;

                    case "Row":
                        type = PortletContainerType.ROW;
                        break;

                    case "Grid":
                        type = PortletContainerType.GRID;
                        break;
                }
            }

            return type;
        }
    }
}
