/*
 * Turns an exported record view portlet into the new RecordViewConfiguration. MapPortletData sets
 * the portlet type, then fills both the groups and the column list from the same "mappers"
 * property array. GetRecordViews sorts each mapper entry into a group keyed by its "Group" value,
 * while GetColumnsConfig makes one column per entry. Both read values through the helper getters
 * of the base mapper and report problems through its logger rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Plugins.RecordView;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class RecordViewPortletMigrationMapper : PortletMigrationMapperBase<RecordViewConfiguration>
    {
        public RecordViewPortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper, IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) : base(
            listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        { }


        protected override void MapPortletData(IList<ContentExportDto> contents,
            Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet, RecordViewConfiguration configuration,
            ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "RecordView";
            // Groups and columns are built independently from the same "mappers" entries, so one
            // mapper entry feeds both a record view and a column.
            configuration.Groups = GetRecordViews(dataToMap.Data.Properties, "mappers");
            configuration.ColumnsConfiguration = GetColumnsConfig(contents,dataToMap.Data.Properties, "mappers");
        }

        public IEnumerable<ColumnConfiguration> GetColumnsConfig(IList<ContentExportDto> contents, IList<PortletPropertyExportDto> properties, string propertyName)
        {
            var columns = new List<ColumnConfiguration>();
            dynamic recordViewColumns = GetDictionaryArray(properties, propertyName);
            // This warning is logged on every call, before any entry is read, even when the
            // mappers array is empty.
            LogWarning("Please execute your query");
            // Order is numbered from 1 in entry order, so three entries get 1, 2 and 3.
            uint order = 1;
            foreach (var column in recordViewColumns)
            {
                // DisplayName and Name both come from "DatabaseColumn", and every column is made
                // visible; a missing "Code" gives Guid.Empty.
                var columnConfiguration = new ColumnConfiguration
                {
                    Id = GetGuidValue(column, "Code", Guid.Empty), 
                    DisplayName = GetStringValue(column, "DatabaseColumn"), 
                    Name = GetStringValue(column, "DatabaseColumn"),
                    Editable = GetBoolValue(column, "IsEditable"),
                    Order = order++,
                    Precision = GetIntValue(column, "Length", 0),
                    Visible = true,
                    DataType = GetColumDataType(column, "Editor")
                };
                columns.Add(columnConfiguration);
            }

            // Columns with an empty name are still returned; only a warning is logged.
            if (columns.Any(x => string.IsNullOrEmpty(x.Name)))
            {
                LogWarning("Column mappers contains not configured item");
            }
            return columns;
        }

        public List<RecordViewGroup> GetRecordViews(IList<PortletPropertyExportDto> properties, string propertyName)
        {
            // Keyed by group name so that entries sharing a "Group" value land in one
            // RecordViewGroup; a missing group becomes the empty-string key.
            var mappingsList = new Dictionary<string, RecordViewGroup>();
            var mappers = GetDictionaryArray(properties, propertyName);
            foreach (var mapper in mappers)
            {
                var group = GetStringValue(mapper, "Group", "");
                if (!mappingsList.ContainsKey(group))
                {
                    mappingsList.Add(group, new RecordViewGroup
                    {
                        Name = group,
                        RecordViews = new List<RecordView>()
                    });
                }

                var datatype = GetColumDataType(mapper, "Editor");
                // A "Lov" editor is downgraded to "Text" after a warning, so the record view still
                // gets a usable editor.
                if(datatype=="Lov")
                {
                    LogWarning("List of value not yet implemented");
                    datatype = "Text";
                }
                var column = GetStringValue(mapper, "DatabaseColumn", "");
                // Within one group the first entry for a column wins; a later entry in group "A"
                // with the same DatabaseColumn is skipped, though the same column may appear in
                // other groups.
                if (!mappingsList[group].RecordViews.Any(m=> m.Column == column))
                {
                    mappingsList[group].RecordViews.Add(new RecordView
                    {
                        Editor = datatype,
                        Name = GetStringValue(mapper, "DisplayName", ""),
                        IsEditable = GetBoolValue(mapper, "IsEditable", false),
                        Column = column,
                        Multiline = GetBoolValue(mapper, "IsMultiline", false),
                        RowSpan = 2
                    });
                }

            }

            // With no mapper entries no group is created, so an error is logged and an empty list
            // is returned.
            if (!mappingsList.Any())
            {
                LogError($"Column mappers are empty");
            }
            return mappingsList.Select(x=>x.Value).ToList();
        }
    }
}
