/*
 * Each endpoint takes an encrypted JSON payload, decrypts it and deserializes it into an execution
 * DTO. It then attaches the session that Work supplies and passes the DTO to the matching
 * execution service. Plain and paginated executions go to separate services. The headers endpoint
 * reuses the plain path after swapping in the header query executor.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Newtonsoft.Json;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal2.Session.Service.Services
{
    /// <summary>
    /// All three requests carry nothing but the inherited encrypted data. The route alone decides
    /// which DTO the data becomes and which service runs it.
    /// </summary>
    [Route("/dataSources/execution", "POST")]
    public class DataSourceExecutionRequest : SecretData
    {
    }

    [Route("/dataSources/pagination/execution", "POST")]
    public class PaginableDataSourceExecutionRequest : SecretData
    {
    }

    [Route("/dataSources/headers", "POST")]
    public class DataSourceHeadersRequest : SecretData
    {
    }

    /// <summary>
    /// Portal2's data sources (queries and workflows) run for the request's session: the execution
    /// comes encrypted with 056's ApiMessageService and is run by 121's execution services.
    /// </summary>
    public class DataSourceStackService : BaseService
    {
        private readonly IApiMessageService apiMessageService;
        private readonly IExecutionService executionService;
        private readonly IPaginableExecutionService paginableExecutionService;
        private readonly IHeaderQueryExecutor headerQueryExecutor;

        public DataSourceStackService(ICacheDataProvider cacheDataProvider, IApiMessageService apiMessageService, IExecutionService executionService,
            IPaginableExecutionService paginableExecutionService, IHeaderQueryExecutor headerQueryExecutor) : base(cacheDataProvider)
        {
            this.apiMessageService = apiMessageService;
            this.executionService = executionService;
            this.paginableExecutionService = paginableExecutionService;
            this.headerQueryExecutor = headerQueryExecutor;
        }

        public DataSourceExecutionResultDto Post(DataSourceExecutionRequest request)
        {
            return Work(GetCurrentContext(), session => executionService.Execute(Read<DataSourceExecutionDto>(request, session)), false);
        }

        public PaginableDataSourceExecutionResultDto Post(PaginableDataSourceExecutionRequest request)
        {
            return Work(GetCurrentContext(), session => paginableExecutionService.Execute(Read<PaginableDataSourceExecutionDto>(request, session)), false);
        }

        /// <summary>The columns of a query, from the header executor.</summary>
        public DataSourceExecutionResultDto Post(DataSourceHeadersRequest request)
        {
            // The executor is replaced on the execution service's query execution service before
            // Execute is called, so this run goes through the header executor.
            executionService.QueryExecutionService.QueryExecutor = headerQueryExecutor;
            return Work(GetCurrentContext(), session => executionService.Execute(Read<DataSourceExecutionDto>(request, session)), false);
        }

        /// <summary>
        /// The constraint to DataSourceExecutionDto lets both DTO types receive the session. JSON
        /// fields that the target type lacks are skipped, and members missing from the JSON keep
        /// their defaults.
        /// </summary>
        private T Read<T>(SecretData request, IWebSession session) where T : DataSourceExecutionDto
        {
            var execution = JsonConvert.DeserializeObject<T>(apiMessageService.Decrypt(request.Data));
            // Session is assigned after deserialization, so the session always comes from Work and
            // never from the payload.
            execution.Session = session;
            return execution;
        }
    }
}
