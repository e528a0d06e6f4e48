/*
 * Tabular result of a data source run: column headers, rows and groups, each list created empty so
 * that none is null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class DataSourceExecutionResultDto
{
    public List<HeaderDto> Headers { get; set; }
    public List<RowDto> Rows { get; set; }
    public List<GroupDto> Groups { get; set; }

    public DataSourceExecutionResultDto()
    {
        Headers = new List<HeaderDto>();
        Rows = new List<RowDto>();
        Groups = new List<GroupDto>();
    }
}
