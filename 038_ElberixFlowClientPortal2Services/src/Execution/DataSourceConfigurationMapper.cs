/*
 * Copies a portlet's stored standard data-source settings onto an execution request, so a request
 * that arrives without a query can be completed from configuration. The paginable execution
 * service calls the single Map method before it sends the request.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using System;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public class DataSourceConfigurationMapper : IDataSourceConfigurationMapper
    {
        /// <summary>
        /// Maps a <see cref="StandardDataSourceConfiguration"/> to a <see cref="DataSourceExecutionDto"/>
        /// </summary>
        /// <param name="standardDataSourceConfiguration"></param>
        /// <param name="dataSourceExecutionDto"></param>
        public void Map(StandardDataSourceConfiguration standardDataSourceConfiguration, DataSourceExecutionDto dataSourceExecutionDto)
        {
            // A query block sets the text, the connector and the Database type. When there is no
            // query block, these request fields keep whatever values they already had.
            if (standardDataSourceConfiguration.Query != null)
            {
                dataSourceExecutionDto.Query = standardDataSourceConfiguration.Query.QueryText;
                dataSourceExecutionDto.ConnectorName = standardDataSourceConfiguration.Query.ConnectorName;
                dataSourceExecutionDto.DataSourceType = DatasourceTypeDto.Database;
            }
            // Checked after the query block, so when both are configured the type ends as Workflow
            // while the query text and connector stay set on the request.
            if (standardDataSourceConfiguration.Workflow != null &&
                !string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow.Id))
            {
                // Guid.Parse throws FormatException when the stored id is not a GUID string; null
                // and empty ids are filtered out by the condition above.
                dataSourceExecutionDto.WorkflowId = Guid.Parse(standardDataSourceConfiguration.Workflow.Id);
                dataSourceExecutionDto.OutputVariable = standardDataSourceConfiguration.Workflow.OutputVariable;
                dataSourceExecutionDto.UseIndividualCache = standardDataSourceConfiguration.Workflow.UseIndividualCache;
                dataSourceExecutionDto.DataSourceType = DatasourceTypeDto.Workflow;
            }
        }
    }
}
