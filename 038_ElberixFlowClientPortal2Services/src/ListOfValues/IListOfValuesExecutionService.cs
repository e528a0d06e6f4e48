using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using System;

namespace Elberix.Flow.Client.Portal2.Services.ListOfValues
{
    /// <summary>
    /// Runs a list of values and returns its result.
    /// </summary>
    public interface IListOfValuesExecutionService
    {
        /// <summary>
        /// Executes the requested lov and returns the value of it.
        /// </summary>
        /// <param name="sessionContext">.</param>
        /// <param name="id">the lov id of which we want to executed.</param>
        /// <param name="rowFilter">Used for cascading lov values (see example below for how this is being used)</param>
        /// <param name="globalVariables">Used when lov is from workflow (see example below for how this is being used)</param>
        /// <returns>The value of the requested lov.</returns>
        /// <example>
        /// RowFilter example:
        /// 1. We have defined an lov named "Statuses".
        /// 2. We have a datasource from which we try to set the rowFilter for on a specific column. 
        /// 3. When we examine the metadata for that column, we see that "Model": "status", '"DataType": "text" and "LovId": "4db6d550-56b0-45ae-8f80-32885622ac8d"
        /// 4. We can then use the values in 3, to create an instance for the rowFilter "{ "Statuses": "Won" }"
        /// 5. Use the filter that was created in 4 to get the values matching to the rowFilter we provided.
        /// </example>
        Task<LovExecutionResultDto> Execute(
            ISessionContext sessionContext,
            Guid id,
            Dictionary<string, object> rowFilter,
            Dictionary<string, string> globalVariables
            );
    }
}
