/*
 * Contract for importing exports under a parent id and exporting by ids, with UpdateData, Complete
 * and Rollback steps; T must be a class with a parameterless constructor.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.Services.ImportExport
{
    public interface IPortalElementImportExportService<T> where T: class, new()
    {
        void Import(IEnumerable<ExportDto<T>> export, int parentId);

        ExportContainerDto<T> Export(IEnumerable<int> ids);

        void UpdateData();

        void Complete();

        void Rollback();
    }
}
