/*
 * Generic export envelope: the exported data of type T, with lists of values, connectors,
 * workflows and translations alongside it.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ExportDto<T>
{
    public T Data { get; set; }

    public IList<LovDto> ListOfValues { get; set; }

    public IEnumerable<ConnectorExportDto> Connectors { get; set; }

    public IEnumerable<WorkflowExportDto> Workflows { get; set; }

    public IEnumerable<TranslationExportDto> Translations { get; set; }
}
