/*
 * Runs a paginated database query and returns its page of results. If the request has no query
 * text, the stored query with the given QueryId supplies both the text and the connector name. If
 * the request carries its own text, it is refused for read-only shared sessions. The connector is
 * then looked up by name and turned into a data provider. When asked, search predicates are first
 * cut down to the columns that a header-only run of the same query reports. The paginated executor
 * then produces the result.
 */
namespace ElbeRix.Portal.Services.Execution
{
    using System;
    using System.Linq;

    using ElbeRix.Portal.DAL.DataProviders;
    using ElbeRix.Portal.DTO.DataSource;
    using ElbeRix.Portal.Services.Connector;
    using ElbeRix.Portal.Services.Query.QueryExecutors;

    /// <summary>
    /// Defines the <see cref="PaginableQueryExecutionService" />
    /// </summary>
    public class PaginableQueryExecutionService : IPaginableQueryExecutionService
    {
        /// <summary>
        /// Defines the dataProviderFactory
        /// </summary>
        private readonly IDataProviderFactory dataProviderFactory;

        /// <summary>
        /// Defines the connectorService
        /// </summary>
        private readonly IConnectorService connectorService;

        /// <summary>
        /// Defines the queryService
        /// </summary>
        private readonly IEntityService<QueryDto> queryService;
        
        /// <summary>
        /// Defines the executionService
        /// </summary>
        private readonly IExecutionService executionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PaginableQueryExecutionService"/> class.
        /// </summary>
        /// <param name="connectorService">The connectorService<see cref="IConnectorService"/></param>
        /// <param name="queryService">The queryService<see cref="IEntityService{QueryDto}"/></param>
        /// <param name="paginableQueryExecutor">The paginableQueryExecutor<see cref="IQueryExecutor{PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto}"/></param>
        /// <param name="headerQueryExecutor">The headerQueryExecutor<see cref="IHeaderQueryExecutor"/></param>
        /// <param name="executionService">The executionService<see cref="IExecutionService"/></param>
        /// <param name="dataProviderFactory">The dataProviderFactory<see cref="IDataProviderFactory"/></param>
        public PaginableQueryExecutionService(
            IConnectorService connectorService,
            IEntityService<QueryDto> queryService,
            IQueryExecutor<PaginableDataSourceExecutionResultDto,
            PaginableDataSourceExecutionDto> paginableQueryExecutor,
            IHeaderQueryExecutor headerQueryExecutor,
            IExecutionService executionService,
            IDataProviderFactory dataProviderFactory)
        {
            this.dataProviderFactory = dataProviderFactory ?? throw new ArgumentNullException(nameof(dataProviderFactory));
            // This must run before the next line. That line dereferences executionService, so a
            // null here throws ArgumentNullException before any NullReferenceException can occur.
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            // Assigns the header executor to the QueryExecutor of the query service reached
            // through executionService. The header run in Execute goes through that object.
            // Anything else that holds the same object sees the change.
            this.executionService.QueryExecutionService.QueryExecutor = headerQueryExecutor ?? throw new ArgumentNullException(nameof(headerQueryExecutor));
            this.QueryExecutor = paginableQueryExecutor ?? throw new ArgumentNullException(nameof(paginableQueryExecutor));

            this.connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
            this.queryService = queryService ?? throw new ArgumentNullException(nameof(queryService));
        }
        
        /// <summary>
        /// Gets or sets the QueryExecutor
        /// </summary>
        public IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto> QueryExecutor { get; set; }
        
        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="paginableDataSourceExecutionDto">The paginableDataSourceExecutionDto<see cref="PaginableDataSourceExecutionDto"/></param>
        /// <returns>The <see cref="PaginableDataSourceExecutionResultDto"/></returns>
        public PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            if (string.IsNullOrEmpty(paginableDataSourceExecutionDto.Query))
            {
                // SingleOrDefault returns null when no stored query has this id. It throws if more
                // than one does.
                var query = this.queryService.Get().SingleOrDefault(x => x.Id == paginableDataSourceExecutionDto.QueryId);
                if (query == null)
                {
                    // An unknown QueryId yields an empty result rather than an error.
                    return new PaginableDataSourceExecutionResultDto();
                }

                // The caller's DTO is modified in place. After this call it holds the stored query
                // text and connector name.
                paginableDataSourceExecutionDto.Query = query.Value;
                paginableDataSourceExecutionDto.ConnectorName = query.ConnectorName;
            }
            else if (paginableDataSourceExecutionDto.Session.CurrentSharedSession.AccessLevel == Flow.Communication.DC.SharedAccessLevel.ReadOnly)
            {
                // Only caller-supplied query text reaches this check. The stored-query branch
                // above skips the access-level test.
                throw new Exception("You are not allowed to execute a query");
            }

            // The connector is resolved per call from the session's sitting key and the connector
            // name. That name was either supplied by the caller or copied from the stored query.
            var databaseConnectorDto = this.connectorService.GetDatabaseConnectorByName(
                paginableDataSourceExecutionDto.Session.FlowSittingKey,
                paginableDataSourceExecutionDto.ConnectorName,
                paginableDataSourceExecutionDto.Session);
            var dataProvider = this.dataProviderFactory.Create(
                databaseConnectorDto.Type,
                this.connectorService.GetDatabaseConnectionParameters(databaseConnectorDto));

            if (paginableDataSourceExecutionDto.CheckColumnsForFiltering)
            {
                // Runs the query once through the header executor only to collect the column codes
                // it reports.
                var columnCodes = this.executionService.QueryExecutionService.Execute(paginableDataSourceExecutionDto).Headers.Select(x => x.ColumnCode).ToList();
                // Keeps only predicates whose Key is one of those column codes. A null Search
                // stays null. For example, columns Name and Age with search keys Name and Foo keep
                // only the Name predicate.
                paginableDataSourceExecutionDto.Search = paginableDataSourceExecutionDto.Search?.Where(searchPredicateDto => columnCodes.Contains(searchPredicateDto.Key)).ToList();
            }

            return this.QueryExecutor.Execute(
                dataProvider,
                databaseConnectorDto.Type,
                paginableDataSourceExecutionDto);
        }
    }
}
