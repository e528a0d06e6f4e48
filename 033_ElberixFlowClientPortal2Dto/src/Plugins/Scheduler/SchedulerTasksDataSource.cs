/*
 * Names the Scheduler task's id, title, start, end and color columns; it has no parent or
 * percent-complete column.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Scheduler;

public class SchedulerTasksDataSource
{
    public string TaskIdColumnName { get; set; }
    public string TaskTitleColumnName { get; set; }
    public string TaskStartColumnName { get; set; }
    public string TaskEndColumnName { get; set; }
    public string TaskColorColumnName { get; set; }
}
