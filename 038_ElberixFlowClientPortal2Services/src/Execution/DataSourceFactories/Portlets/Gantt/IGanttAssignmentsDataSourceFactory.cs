namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Gantt
{
    /// <summary>
    /// Builds the execution for the Gantt assignments data source.
    /// </summary>
    public interface IGanttAssignmentsDataSourceFactory : IDataSourceFactory
    {
    }
}
