/*
 * Gathers the rows for a map's two overlays. A real-time data set is always queried, and a static
 * data set is queried only when its data source is valid. Both executions take the same normalised
 * search, are adapted by map-specific factories for the portlet and run in parallel. Their rows
 * fill the returned MapOverlayerDto, whose static part is left unset when the static query was
 * skipped. A separate GET action fetches the URL given in the query string and returns the
 * response content as text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Map;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using RestSharp;
using IExecutionService = Elberix.Flow.Client.Portal2.Services.Execution.IExecutionService;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Plugins.Map
{
    [Route("api/plugins/map")]
    public class MapController : BaseController
    {
        /// <summary>
        /// Starts each paginable execution and hands back a task, so the real-time and static
        /// queries can overlap.
        /// </summary>
        private readonly IExecutionService paginableExecutionService;
        private readonly IMapStaticDataSourceFactory staticDataSourceFactory;
        private readonly IMapRealTimeDataSourceFactory realTimeDataSourceFactory;
        private readonly IPredicateMappingService predicateMappingService;

        public MapController(IExecutionService paginableExecutionService,
                             IMapStaticDataSourceFactory staticDataSourceFactory,
                             IMapRealTimeDataSourceFactory realTimeDataSourceFactory,
                             IHeaders headers,
                             IHeadersReader headersReader,
                             IPredicateMappingService predicateMappingService
        ) : base(headers, headersReader)
        {
            this.paginableExecutionService = paginableExecutionService;
            this.staticDataSourceFactory = staticDataSourceFactory;
            this.realTimeDataSourceFactory = realTimeDataSourceFactory;
            this.predicateMappingService = predicateMappingService;
        }

        [HttpGet]
        public async Task<string> Get([FromQuery] string refUrl)
        {
            // A RestClient is created for the supplied URL, and a default request, which RestSharp
            // sends as GET, is executed against it. The raw response content is returned as the
            // action's string result.
            var client = new RestClient(refUrl);
            var request = new RestRequest();
            var response = await client.ExecuteAsync(request);
            return response.Content;
        }

        [HttpPost]
        public async Task<MapOverlayerDto> Post([FromBody] MapCommand mapCommand)
        {
            // Search is normalised once, and the same list is then given to both executions.
            predicateMappingService.EnsureValidTypeAndFormat(mapCommand.Search);

            // Group, sort and row filter are empty, so only the search predicates narrow the
            // real-time rows.
            var searchDataSourceExecution = DataSourceExecution.CreateInstance(
                                                                               dataSourceType: mapCommand.RealTimeDataSourceType,
                                                                               connectorName: mapCommand.RealTimeConnectorName,
                                                                               queryText: mapCommand.RealTimeQuery,
                                                                               workflowId: mapCommand.RealTimeWorkflowId,
                                                                               outputVariable: mapCommand.RealTimeWorkflowOutputVariable,
                                                                               ignoreExecutionCheck: false,
                                                                               checkColumnsForFiltering: true,
                                                                               refreshWorkflowCache: mapCommand.RefreshWorkflowCache,
                                                                               useIndividualCache: false,
                                                                               useGlobalVariables: mapCommand.RealTimeUseGlobalVariables,
                                                                               group: new GroupPredicateDto(),
                                                                               search: mapCommand.Search,
                                                                               sort: new List<SortPredicateDto>(),
                                                                               rowFilter: new Dictionary<string, object>(),
                                                                               globalVariables: mapCommand.GlobalVariables,
                                                                               skipGlobalVariablesValidationLogic: false);

            // Page settings are start index 0, a page size of 10000000 and page number 1, which
            // differ from the 10000-row, page-0 settings used by the Gantt and tree queries.
            var paginableRealTimeDataSourceExecution = realTimeDataSourceFactory.Create(SessionContext, searchDataSourceExecution, mapCommand.PortletId).ToPaginableDataSourceExecution(0, 10000000, 1, true);
            // The real-time query starts at once without a validity check, so it runs while the
            // static execution is still being built.
            var realTimeDataResult = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableRealTimeDataSourceExecution);
            // Stays null when the static query is skipped. The result assembly below checks for
            // that.
            Task<PaginableDataSourceExecutionResultDto> staticDataResult = null;

            // The static execution takes its settings from the Static-prefixed fields of the
            // command, with the same search and an empty row filter.
            var timelineDataSourceExecution = DataSourceExecution.CreateInstance(
                                                                                 dataSourceType: mapCommand.StaticDataSourceType,
                                                                                 connectorName: mapCommand.StaticConnectorName,
                                                                                 queryText: mapCommand.StaticQuery,
                                                                                 workflowId: mapCommand.StaticWorkflowId,
                                                                                 outputVariable: mapCommand.StaticWorkflowOutputVariable,
                                                                                 ignoreExecutionCheck: false,
                                                                                 checkColumnsForFiltering: true,
                                                                                 refreshWorkflowCache: mapCommand.RefreshWorkflowCache,
                                                                                 useIndividualCache: false,
                                                                                 useGlobalVariables: mapCommand.StaticUseGlobalVariables,
                                                                                 group: new GroupPredicateDto(),
                                                                                 search: mapCommand.Search,
                                                                                 sort: new List<SortPredicateDto>(),
                                                                                 rowFilter: new Dictionary<string, object>(),
                                                                                 globalVariables: mapCommand.GlobalVariables,
                                                                                 skipGlobalVariablesValidationLogic: false);

            var paginableStaticDataSourceExecution = staticDataSourceFactory.Create(SessionContext, timelineDataSourceExecution, mapCommand.PortletId).ToPaginableDataSourceExecution(0, 10000000, 1, true);

            // The real-time task is always in the list, and the static task is added only when its
            // data source is valid.
            var tasks = new List<Task<PaginableDataSourceExecutionResultDto>>
                        {
                            realTimeDataResult
                        };

            if (paginableStaticDataSourceExecution.IsDataSourceValid)
            {
                staticDataResult = paginableExecutionService.ExecutePaginableAsync(SessionContext, paginableStaticDataSourceExecution);
                tasks.Add(staticDataResult);
            }

            // Once this completes, both results are available and .Result below does not block. A
            // failure in either query is rethrown here.
            await Task.WhenAll(tasks);

            // Only the Rows of each result reach the response, and the other result fields are
            // dropped.
            var mapOverLayerDto = new MapOverlayerDto
            {
                MapRealTimeOverlayerDto = realTimeDataResult.Result.Rows
            };

            // When the static query was skipped, MapStaticOverlayerDto keeps its default value.
            if (staticDataResult != null)
            {
                mapOverLayerDto.MapStaticOverlayerDto = staticDataResult.Result.Rows;
            }

            return mapOverLayerDto;
        }
    }
}
