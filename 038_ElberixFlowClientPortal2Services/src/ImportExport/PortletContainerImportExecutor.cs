/*
 * Imports a list of portlet containers under one parent. It passes each container, in list order,
 * to the container import service with the item's own OrderId as its order.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PortletContainerImportExecutor : IImportExecutor<PortletContainerExportDto>
    {
        private readonly IImportService<PortletContainerExportDto, DAL.Entities.PortletContainer> portletContainerImportService;

        public PortletContainerImportExecutor(IImportService<PortletContainerExportDto, DAL.Entities.PortletContainer> portletContainerImportService)
        {
            this.portletContainerImportService = portletContainerImportService ?? throw new ArgumentNullException(nameof(portletContainerImportService));
        }

        /// <summary>
        /// A null list throws when enumerated, and an empty list imports nothing. parentId is
        /// passed through unchanged, and each Add result is discarded.
        /// </summary>
        public void AddMany(IList<PortletContainerExportDto> items, int? parentId = null)
        {
            foreach (var item in items)
            {
                portletContainerImportService.Add(item, parentId, item.OrderId);
            }
        }
    }
}
