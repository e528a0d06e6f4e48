using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    /// <summary>
    /// All execution services should use this service to execute dataSource logic.
    /// </summary>
    public interface IExecutionService
    {
        /// <summary>
        /// The execute method will return all the available rows/cols for the requested dataSource.
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="dataSourceExecution">
        /// If dataSourceExecution.Id is null, this method will not load stored values from db and will rely only
        /// on the dataSource passed in.
        /// </param>
        /// <returns></returns>
        Task<DataSourceExecutionResultDto> ExecuteAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution);

        /// <summary>
        /// The execute method will return all the available rows for the requested dataSource, depending on its pagination settings.
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="paginableDataSourceExecution">
        /// If dataSourceExecution.Id is null, this method will not load stored values from db and will rely only
        /// on the dataSource passed in.
        /// </param>
        /// <returns></returns>
        Task<PaginableDataSourceExecutionResultDto> ExecutePaginableAsync(ISessionContext sessionContext, PaginableDataSourceExecution paginableDataSourceExecution);

        /// <summary>
        /// Headers only request can be used by portlets who are not interested in the content of a datatable.
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="dataSourceExecution">.</param>
        /// <returns></returns>
        Task<DataSourceExecutionResultDto> ExecuteHeadersAsync(ISessionContext sessionContext, DataSourceExecution dataSourceExecution);

        /// <summary>
        /// Binary request can be used by portlets who want binary data.
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="binaryDataSourceExecution">.</param>
        /// <returns></returns>
        Task<Stream> ExecuteBinaryAsync(ISessionContext sessionContext, BinaryDataSourceExecution binaryDataSourceExecution);
    }

    /// <summary>
    /// All queryDataSource services should use this service to execute dataSource logic.
    /// </summary>
    public interface IQueryExecutionService : IExecutionService
    {
        /// <summary>
        /// The executeany method can be overloaded for different requests
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="dataSourceExecution">
        /// </param>
        /// <param name="resource">
        /// Resource of query execution (SQL or native xml QUERY)
        /// </param>
        /// <returns></returns>
        Task<T1> ExecuteAnyAsync<T, T1>(ISessionContext sessionContext, T dataSourceExecution, string resource);
    }

    /// <summary>
    /// Executes workflow dataSources through the flow server.
    /// </summary>
    public interface IDataSourceExecutionService : IExecutionService
    {
    }
}
