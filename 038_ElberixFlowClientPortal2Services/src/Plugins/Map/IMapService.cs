/*
 * Contract for building the paginated execution request that loads a map portlet's real-time or
 * static data, using the given search predicates and cache refresh flag.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Map;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Map
{
    public interface IMapService
    {
        PaginableDataSourceExecutionDto GetRealTimeData(int portletId, bool refreshWorkflowCache, MapConfiguration configuration, List<SearchPredicateDto> search);
        PaginableDataSourceExecutionDto GetStaticData(int portletId, bool refreshWorkflowCache, MapConfiguration configuration, List<SearchPredicateDto> search);
    }
}
