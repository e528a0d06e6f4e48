/*
 * Contract for portal import, with an optional connector list that defaults to null, and for
 * export driven by a selector and a concrete WebSession.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Portal.Services.Portal
{
    public interface IPortalImportExportService
    {
        void Import(ExportDto<PortalExportDto> export, List<ConnectorImportDto> connectors = null);

        ExportDto<PortalExportDto> Export(ExportSelectorDto exportSelector, WebSession webSession);
    }
}
