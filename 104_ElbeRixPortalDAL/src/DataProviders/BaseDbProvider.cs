/*
 * Runs database queries for the portal through DatabaseConnectorTask. It keeps the connection
 * parameters given at construction and sends each query's text and parameter dictionary, with the
 * user id and access token, as an ad hoc query. ExecuteQuery returns a DataTable and ExecuteScalar
 * returns one value. Subclasses only set DatabaseLanguage.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Database;
using System;
using System.Data;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public abstract class BaseDbProvider : IDataProvider
    {
        /// <summary>
        /// Not readonly, because each subclass constructor assigns it after this class's
        /// constructor has run.
        /// </summary>
        protected DatabaseLanguage DatabaseLanguage;

        protected readonly DatabaseConnectionParameters DatabaseParameters;

        protected BaseDbProvider(DatabaseConnectionParameters databaseParameters)
        {
            // Null parameters fail here at construction, not later at the first query.
            DatabaseParameters = databaseParameters ?? throw new ArgumentNullException(nameof(databaseParameters));
        }

        public virtual DataTable ExecuteQuery(QueryExecutionDto queryExecutionDto, string flowUserId, string accessToken)
        {
            return DatabaseConnectorTask.ExecuteAdHocQuery(queryExecutionDto.Query, DatabaseParameters, queryExecutionDto.Parameters, flowUserId, accessToken);
        }

        public virtual object ExecuteScalar(QueryExecutionDto queryExecutionDto, string flowUserId, string accessToken)
        {
            return DatabaseConnectorTask.ExecuteAdHocSingleValueQuery(queryExecutionDto.Query, DatabaseParameters, queryExecutionDto.Parameters, flowUserId, accessToken);
        }
    }
}
