using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    /// <summary>
    /// Should be used when setting up a dataSource for the ListOfValues runner.
    /// Doesn't use portletId but works based on a lov id.
    /// </summary>
    public interface IListOfValueDataSourceExecutionFactory
    {
        /// <summary>
        /// Must be used when setting up a dataSource for the list of value execution.
        /// </summary>
        /// <param name="id">The lov id we need to lookup.</param>
        /// <param name="rowFilter">
        /// When we use cascading LOVs as filter, we might need to set the filter predicate in order to evaluate the lov correctly.
        /// </param>
        /// <param name="globalVariables">
        /// When we need to run a workflow for the lov, we might need to pass global variables in order to evaluate the lov correctly
        /// (i.e: userID)
        /// </param>
        /// <returns></returns>
        DataSourceExecution Create(Guid id, Dictionary<string, object> rowFilter, Dictionary<string, string> globalVariables);
    }
}
