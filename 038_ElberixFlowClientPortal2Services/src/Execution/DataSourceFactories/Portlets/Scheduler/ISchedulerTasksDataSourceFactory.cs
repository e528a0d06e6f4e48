namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler
{
    /// <summary>
    /// Builds the execution for the scheduler tasks data source.
    /// </summary>
    public interface ISchedulerTasksDataSourceFactory : IDataSourceFactory
    {
    }
}
