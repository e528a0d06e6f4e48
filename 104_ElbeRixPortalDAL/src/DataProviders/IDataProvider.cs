/*
 * Contract the factory hands out: run a parameterized query for a user and access token, and
 * return a table or a single value.
 */
using System.Data;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public interface IDataProvider
    {
        DataTable ExecuteQuery(QueryExecutionDto queryExecutionDto, string flowUserId, string accessToken);

        object ExecuteScalar(QueryExecutionDto queryExecutionDto, string flowUserId, string accessToken);
    }
}
