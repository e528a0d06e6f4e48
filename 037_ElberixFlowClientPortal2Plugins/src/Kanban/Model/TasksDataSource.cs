/*
 * Names the task data columns the board reads for id, status, ordering, swimlane and color, and
 * holds the sort direction strings for ordering and swimlanes.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Kanban.Model
{
    public class TasksDataSource
    {
        public string TaskIdColumnName { get; set; }
        public string TaskStatusColumnName { get; set; }
        public string TaskOrderIdColumnName { get; set; }
        public string TaskOrderSortDirection { get; set; }
        public string TaskSwimlaneColumnName { get; set; }
        public string TaskSwimlaneSortDirection { get; set; }
        public string TaskColorColumnName { get; set; }

        /// <summary>
        /// Every name starts as an empty string rather than null, so an unconfigured source has ""
        /// in each slot.
        /// </summary>
        public TasksDataSource()
        {
            TaskIdColumnName = "";
            TaskStatusColumnName = "";
            TaskOrderIdColumnName = "";
            TaskOrderSortDirection = "";
            TaskSwimlaneColumnName = "";
            TaskSwimlaneSortDirection = "";
            TaskColorColumnName = "";
        }
    }
}
