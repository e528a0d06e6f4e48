using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue
{
    /// <summary>The application portal specific list of value migration mapper.</summary>
    public class ListOfValueMigrationMapper : IListOfValueMigrationMapper
    {
        /// <summary>The Json converter.</summary>
        private readonly INcJsonConverter converter;
        /// <summary>The list of value mappers.</summary>
        private readonly Dictionary<string, ListOfValueToMap> mappers = new Dictionary<string, ListOfValueToMap>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ListOfValueMigrationMapper"/> class.
        /// </summary>
        /// <param name="converter">The Json converter.</param>
        public ListOfValueMigrationMapper(INcJsonConverter converter)
        {
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>Adds a new mapper for a list of value or updates an existing one.</summary>
        /// <param name="lovExportDto">The list of value.</param>
        /// <param name="portletInternalName">The name of the portlet created.</param>
        /// <returns>The new list of value id.</returns>
        public Guid AddMapper(LovExportDto lovExportDto, string portletInternalName)
        {
            // The dictionary is keyed by the legacy code, so every later portlet using the same
            // code shares one new list of value and one new id instead of creating a duplicate.
            if (!this.mappers.ContainsKey(lovExportDto.Code))
            {
                LovDto lovToMap = this.PrepareLovDto(lovExportDto);
                ListOfValueToMap mapper = ListOfValueToMap.New(lovToMap, portletInternalName);
                // Name is copied from Code in PrepareLovDto, so this key equals the one checked
                // above.
                this.mappers.Add(lovToMap.Name, mapper);
                return lovToMap.Id;
            }

            // A repeat code reuses the first mapper; its key, value and data source from this
            // later export are ignored.
            ListOfValueToMap existingMapper = this.mappers[lovExportDto.Code];
            existingMapper.AddPortlet(portletInternalName);
            return existingMapper.Lov.Id;
        }

        /// <summary>Transform the legacy list of value to a new one.</summary>
        /// <param name="lovExportDto">The list of value to map.</param>
        /// <returns>The new list of value.</returns>
        private LovDto PrepareLovDto(LovExportDto lovExportDto)
        {
            StandardDataSourceConfiguration standardDataSourceConfiguration = new StandardDataSourceConfiguration { DataSourceType = lovExportDto.DataSourceType };
            // A missing query or workflow stays null here; the migration service fills in empty
            // objects later, after remapping.
            standardDataSourceConfiguration.Query = lovExportDto.Query != null ? new QueryConfiguration { ConnectorName = lovExportDto.Query.ConnectorName, QueryText = lovExportDto.Query.Value } : null;
            // The workflow id is stored as a string so it can be matched against the string keys
            // of the workflow mapping during import.
            standardDataSourceConfiguration.Workflow = lovExportDto.Workflow != null ? new WorkflowConfiguration { Id = lovExportDto.Workflow.WorkflowId.ToString(), OutputVariable = lovExportDto.Workflow.OutputVariable } : null;
            return new LovDto
            {
                Id = Guid.NewGuid(),
                Name = lovExportDto.Code,
                Key = lovExportDto.LovText,
                Value = lovExportDto.LovValue,
                // Setting configuration
                Configuration = this.converter.SerializeObject(standardDataSourceConfiguration)
            };
        }

        /// <summary>Gets all list of value to map.</summary>
        /// <returns>A list of list of value.</returns>
        public IList<ListOfValueToMap> GetAll()
        {
            return this.mappers.Values.ToList();
        }
    }
}
