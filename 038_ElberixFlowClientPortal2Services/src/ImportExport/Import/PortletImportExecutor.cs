/*
 * Imports a list of exported portlets one at a time through the portlet import service, attaching
 * each to the given parent.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class PortletImportExecutor : IImportExecutor<PortletExportDto>
{
    #region Private readonly fields

    private readonly IImportService<PortletExportDto, Portlet> portletImportService;

    #endregion

    #region Ctor

    public PortletImportExecutor(IImportService<PortletExportDto, Portlet> portletImportService)
    {
        this.portletImportService = portletImportService ?? throw new ArgumentNullException(nameof(portletImportService));
    }
    
    #endregion
    

    #region Public methods
    public void AddMany(IList<PortletExportDto> items, int? parentId = null)
    {
        foreach (var item in items)
        {
            // Each item's own OrderId is passed, so the exported ordering is kept rather than the
            // default. An empty list makes no calls.
            portletImportService.Add(item, parentId, item.OrderId);
        }
    }
    #endregion
}
