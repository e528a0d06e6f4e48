/*
 * Creates one list-of-value row in the portal from a migrated legacy definition, or reuses an
 * existing row with the same name. Add reads the stored data source configuration and swaps
 * workflow ids and connector names through the mappings held by the datasource import mapper. It
 * then fills empty workflow and query sections, builds the column list from the key and value
 * names, and adds the new entity through the unit of work. Each outcome is written to the
 * migration logger against every portlet that used this list of value. The datasource mapper must
 * have its mappings set up before Add meets a workflow id or connector name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue
{
    /// <summary>The application portal list of value migration service.</summary>
    public class ListOfValueMigrationService : IListOfValueMigrationService
    {
        /// <summary>The datasource import mapper.</summary>
        private readonly IDatasourceImportMapper datasourceImportMapper;
        /// <summary>The portal unit of work.</summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;
        /// <summary>The logger for the migration.</summary>
        private readonly IMigrationLogger logger;
        /// <summary>The Json converter.</summary>
        private readonly INcJsonConverter converter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListOfValueMigrationService"/> class.
        /// </summary>
        /// <param name="portalUnitOfWork">The portal unit of work.</param>
        /// <param name="datasourceImportMapper">The datasource import mapper.</param>
        /// <param name="logger">The logger for this migration.</param>
        /// <param name="converter">The Json converter.</param>
        public ListOfValueMigrationService(IPortalUnitOfWork portalUnitOfWork, IDatasourceImportMapper datasourceImportMapper, IMigrationLogger logger, INcJsonConverter converter)
        {
            // Each dependency is required; a null one throws ArgumentNullException at
            // construction.
            this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>Adds a new list of value.</summary>
        /// <param name="lovToMap">The list of value to map and import.</param>
        /// <param name="parentId">An identifier of the parent.</param>
        /// <param name="orderId">The order of the list of value.</param>
        /// <returns>The list of value created.</returns>
        public Lov Add(ListOfValueToMap lovToMap, int? parentId = null, int orderId = 0)
        {
            // The name is the match key, and SingleOrDefault throws if more than one stored row
            // has this name.
            Lov existingLov = this.portalUnitOfWork.LovRepository.Get().SingleOrDefault(x => x.Name == lovToMap.Lov.Name);
            if (existingLov != null)
            {
                // An existing row is returned as it is, so none of the configuration work below is
                // applied to it.
                this.logger.Log(lovToMap.AffectedPortletInternalNames, $"List of value {lovToMap.Lov.Name} already exists. Please check if datasource is correct", false);
                return existingLov;
            }

            StandardDataSourceConfiguration standardDataSourceConfiguration = this.converter.DeserializeObject<StandardDataSourceConfiguration>(lovToMap.Lov.Configuration);
            // A workflow id missing from the mapping keeps its source value. Example: a source id
            // w1 mapped to a target w9 is stored as w9.
            if (!string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow?.Id) && this.datasourceImportMapper.WorkflowMapping.ContainsKey(standardDataSourceConfiguration.Workflow.Id))
            {
                standardDataSourceConfiguration.Workflow.Id = this.datasourceImportMapper.WorkflowMapping[standardDataSourceConfiguration.Workflow.Id].TargetId;
            }

            // A connector name is replaced by its mapped target name only when the mapping has it;
            // otherwise the source name stays.
            if (!string.IsNullOrEmpty(standardDataSourceConfiguration.Query?.ConnectorName) && this.datasourceImportMapper.ConnectorMapping.ContainsKey(standardDataSourceConfiguration.Query.ConnectorName))
            {
                standardDataSourceConfiguration.Query.ConnectorName = this.datasourceImportMapper.ConnectorMapping[standardDataSourceConfiguration.Query.ConnectorName];
            }

            // These steps run after remapping because the empty sections added here have no id or
            // name to translate; they make sure both sections are non-null in the serialized
            // result.
            if (standardDataSourceConfiguration.Workflow == null)
            {
                standardDataSourceConfiguration.Workflow = new WorkflowConfiguration();
            }

            if (standardDataSourceConfiguration.Query == null)
            {
                standardDataSourceConfiguration.Query = new QueryConfiguration();
            }

            // The key name always becomes the first text column, with the same display name.
            List<ColumnConfiguration> columns = new List<ColumnConfiguration>
            {
                new()
                {
                    Name = lovToMap.Lov.Key,
                    DataType = DataType.Text,
                    DisplayName = lovToMap.Lov.Key
                }
            };

            // Key and value are compared as exact strings. With Key Code and Value Label there are
            // two columns; when Key and Value are both Name there is only one.
            if (lovToMap.Lov.Key != lovToMap.Lov.Value)
            {
                columns.Add(new ColumnConfiguration
                {
                    Name = lovToMap.Lov.Value,
                    DataType = DataType.Text,
                    DisplayName = lovToMap.Lov.Value
                });
            }

            standardDataSourceConfiguration.ColumnsConfiguration = columns;
            // The serialized configuration carries the remapped ids and the new columns.
            // IsCascading keeps the migrated flag, or becomes true when the source is a database
            // query whose text contains a variable, as ListOfValuesHelpers decides.
            Lov newLov = new Lov
            {
                Key = lovToMap.Lov.Key,
                Value = lovToMap.Lov.Value,
                Configuration = this.converter.SerializeObject(standardDataSourceConfiguration),
                Name = lovToMap.Lov.Name,
                IsCascading = ListOfValuesHelpers.IsCascading(lovToMap.Lov.IsCascading, standardDataSourceConfiguration)
            };

            // The same instance handed to the repository is returned to the caller, after the
            // logger records the creation for every affected portlet.
            this.portalUnitOfWork.LovRepository.Add(newLov);
            this.logger.Log(lovToMap.AffectedPortletInternalNames, $"List of value {lovToMap.Lov.Name} has been created", false);
            return newLov;
        }
    }
}
