namespace Elberix.Flow.Client.Portal2.Plugins.Scheduler
{
  /// <summary>
  /// Maps the Scheduler's resource rows to column names; assignments find a Resource through the
  /// ResourceId column named here.
  /// </summary>
  public class ResourcesDataSource
  {
    /// <summary>
    /// Gets or sets name of column holding ID of Flow row holding a Resource.
    /// </summary>
    public string ResourceIdColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding value for title of Resource. This could be a name or some other label.
    /// </summary>
    public string ResourceTitleColumnName { get; set; }
    /// <summary>
    /// Gets or sets name of column holding name of group the Resource is a member of. This is optional, but can be used to group the Resources on the screen.
    /// </summary>
    public string ResourceGroupColumnName { get; set; }
  }
}
