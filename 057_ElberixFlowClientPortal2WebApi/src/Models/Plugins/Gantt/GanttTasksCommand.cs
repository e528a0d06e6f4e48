/*
 * Gantt plugin request that adds nothing to the paginable data source execution input.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Plugins.Gantt
{
    public class GanttTasksCommand : PaginableDataSourceExecutionDto
    {
    }
}
