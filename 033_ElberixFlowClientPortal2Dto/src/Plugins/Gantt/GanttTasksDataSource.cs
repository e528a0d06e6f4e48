/*
 * Names the source columns for a Gantt task's id, parent id, title, start, end, percent complete
 * and color. Unlike SchedulerTasksDataSource, it includes the parent and percent-complete columns.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;

public class GanttTasksDataSource
{
    public string TaskIdColumnName { get; set; }
    public string TaskParentIdColumnName { get; set; }
    public string TaskTitleColumnName { get; set; }
    public string TaskStartColumnName { get; set; }
    public string TaskEndColumnName { get; set; }
    public string TaskPercentCompleteColumnName { get; set; }
    public string TaskColorColumnName { get; set; }
}
