/*
 * Runs a data-source query against a database connector. The query text and connector name come
 * either from the request itself or, when the query text is empty, from the stored query
 * definition with a matching id. The connector is then fetched through IConnectorService,
 * converted into connection parameters and passed to the data provider factory. The resulting
 * provider goes to the query executor together with the connector type and the request.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Connector;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Execution
{
	public class QueryExecutionService : IQueryExecutionService
	{
		private readonly IConnectorService connectorService;
		private readonly IEntityService<QueryDto> queryService;
	    private readonly IDataProviderFactory dataProviderFactory;

        public QueryExecutionService(IConnectorService connectorService,
			IEntityService<QueryDto> queryService,
            IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto> queryExecutor,
            IDataProviderFactory dataProviderFactory)
		{
			this.dataProviderFactory = dataProviderFactory ?? throw new ArgumentNullException(nameof(dataProviderFactory));
            // QueryExecutor is a public settable property, so it can be replaced after
            // construction; the other dependencies are fixed.
            QueryExecutor = queryExecutor ?? throw new ArgumentNullException(nameof(queryExecutor));
            this.connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
			this.queryService = queryService ?? throw new ArgumentNullException(nameof(queryService));
		}

		public IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto> QueryExecutor { get; set; }

		public DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto)
		{
			if (string.IsNullOrEmpty(dataSourceExecutionDto.Query))
			{
				// Single throws if no stored query has the id, or if several do.
				var queryDefinition = queryService.Get().Single(x => x.Id == dataSourceExecutionDto.QueryId);
				dataSourceExecutionDto.Query = queryDefinition.Value;
				dataSourceExecutionDto.ConnectorName = queryDefinition.ConnectorName;
			}
			else if(!dataSourceExecutionDto.CheckColumnsForFiltering && dataSourceExecutionDto.Session.CurrentSharedSession.AccessLevel == Flow.Communication.DC.SharedAccessLevel.ReadOnly)
			{
				throw new Exception("You are not allowed to execute a query");
			}

			// The connector is resolved with the request's own session, so its credentials
			// fallback uses that session's external credentials.
			var connector = connectorService.GetDatabaseConnectorByName(dataSourceExecutionDto.Session.FlowSittingKey,
				dataSourceExecutionDto.ConnectorName,
				dataSourceExecutionDto.Session);

			// The same connector type chooses the provider here and is also passed to the executor
			// below.
			var dataProvider = dataProviderFactory.Create(connector.Type, connectorService.GetDatabaseConnectionParameters(connector));

			return QueryExecutor.Execute(dataProvider, connector.Type, dataSourceExecutionDto);
		}
	}
}
