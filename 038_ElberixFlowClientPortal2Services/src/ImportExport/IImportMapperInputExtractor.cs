/*
 * Declares two ways to build an ImportMapperInput: from exported connectors and workflows, or from
 * a container of exported tabs.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport;

public interface IImportMapperInputExtractor<T>
{
    ImportMapperInput Get(IEnumerable<ConnectorExportDto> connectors, IEnumerable<Portal2.Dto.ImportExport.WorkflowExportDto> workflows);

    ImportMapperInput Get(ExportContainerDto<TabExportDto> data);
}
