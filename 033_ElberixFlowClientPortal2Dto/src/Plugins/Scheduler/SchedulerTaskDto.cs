/*
 * Scheduler task that adds its source row, TaskData, to the TaskDto fields.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;

namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

public class SchedulerTaskDto : TaskDto
{
    public RowDto TaskData { get; set; }
}
