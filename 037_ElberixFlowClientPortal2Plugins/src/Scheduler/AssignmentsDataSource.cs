namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler
{
  /// <summary>
  /// Maps the Scheduler's assignment rows to column names, so each row links one Task to one
  /// Resource by matching its ID columns against the Tasks and Resources sources.
  /// </summary>
  public class AssignmentsDataSource
  {
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a link between a Task and a Resource.
    /// </summary>
    public string AssignmentIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a Resource. This is the ResourceId column within the Resources DataSource.
    /// </summary>
    public string ResourceIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding value for units, percentage of resource associated with the Task. This is a value between 0 and 100.
    /// </summary>
    public string UnitsColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a Task. This is the TaskId column within the Tasks DataSource.
    /// </summary>
    public string TaskIdColumnName { get; set; }
  }
}
