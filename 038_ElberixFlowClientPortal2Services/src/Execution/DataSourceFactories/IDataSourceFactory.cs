using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    /// <summary>
    /// Builds the execution object a portlet runs, merging the request with what is stored.
    /// </summary>
    public interface IDataSourceFactory
    {
        /// <summary>
        /// This method should be used from within portlet services in order to create a dataSourceExecution object.
        /// It will apply all the corner stone logic that is required (i.e: combine with potentially stored dataSourceExecution).
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="executionFromRequest"></param>
        /// <param name="portletId"></param>
        /// <returns></returns>
        DataSourceExecution Create(ISessionContext sessionContext, DataSourceExecution executionFromRequest, int portletId);
    }
}
