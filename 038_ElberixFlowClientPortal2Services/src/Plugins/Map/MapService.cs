/*
 * Builds the execution requests that a map portlet uses for its real-time and static data sets.
 * Both public methods start from one template request made by GetPaginableDataSource. Each then
 * copies either a query or a workflow from the matching part of the map configuration. Nothing is
 * executed here; the caller passes the returned request on for execution.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.Map;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Map
{
    public class MapService : IMapService
    {
        public PaginableDataSourceExecutionDto GetRealTimeData(int portletId, bool refreshWorkflowCache, MapConfiguration configuration, List<SearchPredicateDto> search)
        {
            var dataSource = GetPaginableDataSource(portletId, refreshWorkflowCache, configuration.ListenersConfiguration.IgnoreExecutionCheck, configuration.RealTimeDataSourceType, search);

            // Any type other than Database takes the workflow branch, so the real-time workflow
            // must be configured whenever the type is not Database.
            if (configuration.RealTimeDataSourceType == DatasourceTypeDto.Database)
            {
                dataSource.ConnectorName = configuration.RealTimeQuery.ConnectorName;
                dataSource.Query = configuration.RealTimeQuery.QueryText;
            }
            else
            {
                // new Guid throws when the stored workflow id is null or is not a GUID string.
                dataSource.WorkflowId = new Guid(configuration.RealTimeWorkflow.Id);
                dataSource.OutputVariable = configuration.RealTimeWorkflow.OutputVariable;
            }

            return dataSource;
        }

        public PaginableDataSourceExecutionDto GetStaticData(int portletId, bool refreshWorkflowCache, MapConfiguration configuration, List<SearchPredicateDto> search)
        {
            var dataSource = GetPaginableDataSource(portletId, refreshWorkflowCache, configuration.ListenersConfiguration.IgnoreExecutionCheck, configuration.StaticDataSourceType, search);

            // Same rule as for the real-time data, using the static query and workflow settings
            // instead.
            if (configuration.StaticDataSourceType == DatasourceTypeDto.Database)
            {
                dataSource.ConnectorName = configuration.StaticQuery.ConnectorName;
                dataSource.Query = configuration.StaticQuery.QueryText;
            }
            else
            {
                dataSource.WorkflowId = new Guid(configuration.StaticWorkflow.Id);
                dataSource.OutputVariable = configuration.StaticWorkflow.OutputVariable;
            }

            return dataSource;
        }

        private static PaginableDataSourceExecutionDto GetPaginableDataSource(int portletId, bool refreshWorkflowCache, bool ignoreExecutionCheck, string dataSourceType, List<SearchPredicateDto> search)
        {
            // Requests page 1 with a page size of ten million rows and no total count, so the
            // whole data set is expected back in one page; column filtering checks stay enabled.
            return new PaginableDataSourceExecutionDto
            {
                DataSourceType = dataSourceType,
                SkipTotal = true,
                PortletId = portletId,
                PageSize = 10000000,
                PageNumber = 1,
                CheckColumnsForFiltering = true,
                RefreshWorkflowCache = refreshWorkflowCache,
                IgnoreExecutionCheck = ignoreExecutionCheck,
                Search = search
            };
        }
    }
}
