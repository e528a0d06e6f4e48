namespace Elberix.Flow.Client.Portal2.Plugins.Gantt
{
  /// <summary>
  /// Maps Gantt task rows to column names. Unlike the Scheduler version, it also names columns for
  /// ordering tasks and for linking each task to a parent task, so tasks can be nested.
  /// </summary>
  public class TasksDataSource
  {
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a Task.
    /// </summary>
    public string TaskIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding ID IN ORDER LIST of Flow row holding a Task.
    /// </summary>
    public string TaskOrderIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a PARENT TASK.
    /// </summary>
    public string TaskParentIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding value for title of Task. This could be any text you want to present a text on the Gantt chart.
    /// </summary>
    public string TaskTitleColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding date and time for beginning of Task.
    /// </summary>
    public string TaskStartColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding date and time for end of Task.
    /// </summary>
    public string TaskEndColumnName { get; set; }
  }
}
