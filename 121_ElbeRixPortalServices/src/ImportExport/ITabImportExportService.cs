/*
 * Tab-specific import and export contract with the same UpdateData, Complete and Rollback steps,
 * where Import returns a TabImportResultViewModel instead of nothing.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.Services.ImportExport
{
    public interface ITabImportExportService
    {
        TabImportResultViewModel Import(IEnumerable<ExportDto<TabExportDto>> export, int parentId);

        ExportContainerDto<TabExportDto> Export(IEnumerable<int> ids);

        void UpdateData();

        void Complete();

        void Rollback();
    }
}
