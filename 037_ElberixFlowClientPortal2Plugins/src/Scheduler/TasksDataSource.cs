namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler
{
  /// <summary>
  /// Maps the Scheduler's task rows to column names; assignments find a Task through the TaskId
  /// column named here.
  /// </summary>
  public class TasksDataSource
  {
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a Task.
    /// </summary>
    public string TaskIdColumnName { get; set; }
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
