/*
 * Runs a non-paged query against a database connector in the same steps as the paged service. It
 * resolves stored query text when none is given, fetches the connector for the session token and
 * environment, builds a data provider with the session user name, and lets the supplied executor
 * produce the result.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Connector;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Query
{
    public class QueryExecutionService : IQueryExecutionService
    {
        private readonly IConnectorService _connectorService;
        private readonly IEntityService<QueryDto> _queryService;

        public QueryExecutionService(IConnectorService connectorService, IEntityService<QueryDto> queryService)
        {
            if (connectorService == null)
                throw new ArgumentNullException(nameof(connectorService));
            if (queryService == null)
                throw new ArgumentNullException(nameof(queryService));
            _connectorService = connectorService;
            _queryService = queryService;
        }

        public QueryExecutionResultDto Execute(
            IQueryExecutor<QueryExecutionResultDto, QueryExecutionDto> queryExecutor, 
            QueryExecutionDto queryExecutionDto,
            SessionDto sessionDto)
        {
            // Missing text is filled from the stored query with the given id, changing the request
            // object itself.
            if (string.IsNullOrEmpty(queryExecutionDto.Query))
            {
                // Single throws when no stored query, or more than one, has this id, whereas the
                // paged service returns an empty result for a missing id.
                var queryDto = _queryService.Get().Single(x => x.Id == queryExecutionDto.QueryId);

                queryExecutionDto.Query = queryDto.Value;
                queryExecutionDto.ConnectorId = queryDto.ConnectorId;
            }

            // The connector lookup uses the request's Session, while the user name passed to the
            // provider comes from sessionDto.
            var connectorDto = _connectorService.GetDatabaseConnector(queryExecutionDto.Session.Token.ToString(),
                queryExecutionDto.Session.Environment, queryExecutionDto.ConnectorId);

            var dataProvider = DataProviderFactory.Create(connectorDto.Type,
                connectorDto.ConnectionString,
                connectorDto.InitializationCommand,
                connectorDto.CleanupCommand,
                sessionDto.UserName);

            return queryExecutor.Execute(dataProvider, connectorDto.Type, queryExecutionDto);
        }
    }
}
