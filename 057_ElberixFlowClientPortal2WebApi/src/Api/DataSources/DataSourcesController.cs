/*
 * Runs configured data sources for the portal. Each endpoint checks the request, has the standard
 * factory turn the DTO into an execution object bound to the caller's SessionContext, and hands
 * that object to the execution service. The plain and paginated execution endpoints let any
 * exception from the search check or the execution propagate. The headers and groups endpoints
 * catch every exception and return it as a DataSourceExecutionHeaderResult with IsValid false and
 * the exception message. The paginated variants wrap the same execution with start index, page
 * size, page number and the skip-total flag before running it.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Execution;
using System;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.DataSources
{
    public class DataSourcesController : BaseController
    {
        private readonly IExecutionService executionService;
        private readonly IStandardDataSourceExecutionFactory standardDataSourceExecutionFactory;
        private readonly IPredicateMappingService predicateMappingService;


        public DataSourcesController(
            IHeaders headers, 
            IExecutionService executionService,
            IHeadersReader headersReader,
            IStandardDataSourceExecutionFactory singleDataSourceExecutionFactory,
            IPredicateMappingService predicateMappingService) : base(headers, headersReader)
        {
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            standardDataSourceExecutionFactory = singleDataSourceExecutionFactory ?? throw new ArgumentNullException(nameof(singleDataSourceExecutionFactory));
            this.predicateMappingService = predicateMappingService ?? throw new ArgumentNullException(nameof(predicateMappingService));
        }

        [NewtonsoftJsonFormatter]
        [HttpPost("api/plugins/dataSources/execution")]
        public async Task<DataSourceExecutionResultDto> Post([FromBody]DataSourceExecutionDto dataSourceExecutionDto)
        {
            // Checks the search predicates before anything is built; a failure here throws out of
            // the action rather than becoming a result object.
            predicateMappingService.EnsureValidTypeAndFormat(dataSourceExecutionDto.Search);

            var dataSourceExecution = standardDataSourceExecutionFactory.Create(SessionContext, dataSourceExecutionDto);
            return await executionService.ExecuteAsync(SessionContext, dataSourceExecution);
        }

        [HttpPost("api/dataSources/headers")]
        public async Task<DataSourceExecutionHeaderResult> GetHeaders([FromBody] DataSourceExecutionDto dataSourceExecutionDto)
        {
            try
            {
                // Set on the incoming DTO before the factory reads it, so the execution built
                // below carries the flag.
                dataSourceExecutionDto.SkipGlobalVariablesValidationLogic = true;
                // The validation result becomes the response object, and the headers from
                // execution are copied onto it below, so IsValid and FailureMessage come from this
                // check.
                var toReturn = ValidateDataSource(dataSourceExecutionDto);

                var dataSourceExecution = standardDataSourceExecutionFactory.Create(SessionContext, dataSourceExecutionDto);

                var headers = await executionService.ExecuteHeadersAsync(SessionContext, dataSourceExecution);
                toReturn.Headers = headers.Headers;
                return toReturn;
            }
            catch (Exception ex)
            {
                // Any exception from validation, creation or execution ends up here, so the caller
                // receives a result object rather than an error response.
                return new DataSourceExecutionHeaderResult
                {
                    FailureMessage = ex.Message,
                    IsValid = false
                };
            }
        }

        [HttpPost("api/dataSources/groups")]
        public async Task<DataSourceExecutionHeaderResult> GetGroups([FromBody] PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            try
            {
                var toReturn = ValidateDataSource(paginableDataSourceExecutionDto);

                // Unlike the paginated Post, a predicate format error here is caught below and
                // reported in FailureMessage.
                predicateMappingService.EnsureValidTypeAndFormat(paginableDataSourceExecutionDto.Search);

                var dataSource = standardDataSourceExecutionFactory
                    .Create(SessionContext, paginableDataSourceExecutionDto)
                    .ToPaginableDataSourceExecution(
                        paginableDataSourceExecutionDto.StartIndex,
                        paginableDataSourceExecutionDto.PageSize,
                        paginableDataSourceExecutionDto.PageNumber,
                        paginableDataSourceExecutionDto.SkipTotal);

                var pagabledataSourceExecutionResult = await executionService.ExecutePaginableAsync(SessionContext, dataSource);

                // Only the code and value of each returned group are copied into the response.
                foreach (var group in pagabledataSourceExecutionResult.Groups)
                {
                    toReturn.Groups.Add(new GroupDto() { GroupCode = group.GroupCode, GroupValue = group.GroupValue });
                }

                return toReturn;
            }
            catch (Exception ex)
            {
                return new DataSourceExecutionHeaderResult
                {
                    FailureMessage = ex.Message,
                    IsValid = false
                };
            }
        }

        [HttpPost("api/plugins/dataSources/pagination/execution")]
        public async Task<PaginableDataSourceExecutionResultDto> Post([FromBody]PaginableDataSourceExecutionDto paginableDataSourceExecutionDto)
        {
            predicateMappingService.EnsureValidTypeAndFormat(paginableDataSourceExecutionDto.Search);

            // Built the same way as in GetGroups, but the full paginated result is returned
            // unchanged instead of only its groups.
            var dataSource = standardDataSourceExecutionFactory
                    .Create(SessionContext, paginableDataSourceExecutionDto)
                    .ToPaginableDataSourceExecution(
                        paginableDataSourceExecutionDto.StartIndex, 
                        paginableDataSourceExecutionDto.PageSize, 
                        paginableDataSourceExecutionDto.PageNumber,
                        paginableDataSourceExecutionDto.SkipTotal);

            return await executionService.ExecutePaginableAsync(SessionContext, dataSource);
        }

        /// <summary>
        /// Applies per-type required-field checks and returns the first failure found. The type
        /// match is an exact, case-sensitive string comparison, and any type other than Workflow or
        /// Database is treated as valid. For example, a Database request with a connector name but
        /// an empty Query yields "Query cannot be empty", while a request missing both reports only
        /// the connector message.
        /// </summary>
        private DataSourceExecutionHeaderResult ValidateDataSource(DataSourceExecutionDto dataSourceExecutionDto)
        {
            switch (dataSourceExecutionDto.DataSourceType)
            {
                case "Workflow":
                    if (string.IsNullOrEmpty(dataSourceExecutionDto.OutputVariable))
                    {
                        return new DataSourceExecutionHeaderResult { FailureMessage = "Output variable cannot be empty", IsValid = false };
                    }

                    // A WorkflowId left at the default Guid counts as no workflow selected.
                    if (Guid.Empty == dataSourceExecutionDto.WorkflowId)
                    {
                        return new DataSourceExecutionHeaderResult { FailureMessage = "Workflow not specified", IsValid = false };
                    }
                    break;

                case "Database":
                    if (string.IsNullOrEmpty(dataSourceExecutionDto.ConnectorName))
                    {
                        return new DataSourceExecutionHeaderResult { FailureMessage = "Connector must be selected", IsValid = false };
                    }

                    if (string.IsNullOrEmpty(dataSourceExecutionDto.Query))
                    {
                        return new DataSourceExecutionHeaderResult { FailureMessage = "Query cannot be empty", IsValid = false };
                    }
                    break;
            }

            return new DataSourceExecutionHeaderResult { IsValid = true };
        }
    }
}
