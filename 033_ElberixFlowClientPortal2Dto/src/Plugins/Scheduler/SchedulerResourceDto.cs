/*
 * Scheduler resource with its source row in ResourceData; Title starts empty rather than null.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

public class SchedulerResourceDto : ResourceDto
{
    public RowDto ResourceData { get; set; }

    public SchedulerResourceDto()
    {
        Title = string.Empty;
    }
}
