/*
 * Runs one page of a query against a database connector. When the request carries no query text,
 * Execute first fills in the text and connector id from the stored query. It then asks the
 * connector service for the connector matching the session's token and environment. It builds a
 * data provider from the connector settings and the session user name. Finally it hands the
 * provider, the connector type and the request to the supplied executor, which produces the
 * result.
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
    public class PaginableQueryExecutionService : IPaginableQueryExecutionService
    {
        private readonly IConnectorService _connectorService;
        private readonly IEntityService<QueryDto> _queryService;

        public PaginableQueryExecutionService(IConnectorService connectorService, IEntityService<QueryDto> queryService)
        {
            if (connectorService == null)
                throw new ArgumentNullException(nameof(connectorService));
            if (queryService == null)
                throw new ArgumentNullException(nameof(queryService));
            _connectorService = connectorService;
            _queryService = queryService;
        }

        public PaginableQueryExecutionResultDto Execute(
            IQueryExecutor<PaginableQueryExecutionResultDto, PaginableQueryExecutionDto> queryExecutor,
            PaginableQueryExecutionDto paginableQueryExecutionDto,
            SessionDto sessionDto)
        {
            // The request object is changed in place, so the caller sees the stored text and
            // connector id afterwards.
            if (string.IsNullOrEmpty(paginableQueryExecutionDto.Query))
            {
                var queryDto =
                    _queryService.Get().SingleOrDefault(x => x.Id == paginableQueryExecutionDto.QueryId);

                // An unknown query id yields an empty result instead of an exception, though two
                // stored queries with the same id still make SingleOrDefault throw.
                if (queryDto == null)
                    return new PaginableQueryExecutionResultDto();

                paginableQueryExecutionDto.Query = queryDto.Value;
                paginableQueryExecutionDto.ConnectorId = queryDto.ConnectorId;
            }

            // Token and environment come from the request's own Session, while the provider's user
            // name comes from the sessionDto argument.
            var connectorDto = _connectorService.GetDatabaseConnector(paginableQueryExecutionDto.Session.Token.ToString(),
                paginableQueryExecutionDto.Session.Environment, paginableQueryExecutionDto.ConnectorId);

            var dataProvider = DataProviderFactory.Create(connectorDto.Type,
                connectorDto.ConnectionString,
                connectorDto.InitializationCommand,
                connectorDto.CleanupCommand,
                sessionDto.UserName);

            return queryExecutor.Execute(dataProvider, connectorDto.Type, paginableQueryExecutionDto);
        }
    }
}
