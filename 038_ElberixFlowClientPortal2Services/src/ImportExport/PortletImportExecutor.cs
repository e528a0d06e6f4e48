/*
 * Imports a list of portlets under one container. It passes each portlet, in list order, to the
 * portlet import service with the item's own OrderId.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PortletImportExecutor : IImportExecutor<PortletExportDto>
    {
        private readonly IImportService<PortletExportDto, Portlet> portletImportService;

        public PortletImportExecutor(IImportService<PortletExportDto, Portlet> portletImportService)
        {
            this.portletImportService = portletImportService ?? throw new ArgumentNullException(nameof(portletImportService));
        }

        /// <summary>
        /// A null list throws when enumerated. Each Add result is discarded, including null when
        /// parentId is missing.
        /// </summary>
        public void AddMany(IList<PortletExportDto> items, int? parentId = null)
        {
            foreach (var item in items)
            {
                portletImportService.Add(item, parentId, item.OrderId);
            }
        }
    }
}
