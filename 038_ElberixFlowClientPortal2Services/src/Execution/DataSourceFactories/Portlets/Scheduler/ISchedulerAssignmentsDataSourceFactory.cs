namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler
{
    /// <summary>
    /// Builds the execution for the scheduler assignments data source.
    /// </summary>
    public interface ISchedulerAssignmentsDataSourceFactory : IDataSourceFactory
    {
    }
}
