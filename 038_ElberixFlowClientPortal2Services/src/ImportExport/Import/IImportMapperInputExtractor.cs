/*
 * Builds an ImportMapperInput in one of two ways: from connector and workflow export lists, or
 * from a tab export container of the other DTO namespace.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Dto1 = Elberix.Flow.Client.Portal.Dto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public interface IImportMapperInputExtractor<T>
{
    ImportMapperInput Get(IEnumerable<ConnectorExportDto> connectors, IEnumerable<WorkflowExportDto> workflows);
    ImportMapperInput Get(Dto1.ImportExport.ExportContainerDto<Dto1.ImportExport.TabExportDto> data);
}
