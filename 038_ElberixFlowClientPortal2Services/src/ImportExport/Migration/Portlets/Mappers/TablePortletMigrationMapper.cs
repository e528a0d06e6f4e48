/*
 * Turns an exported table portlet into a TableConfiguration. MapPortletData reads the flags and
 * page size, then hands named properties to helpers that build row color rules, numbered custom
 * buttons, the CRUD and double-click workflow settings, the default sort and the column list.
 * Columns typed "Lov" are matched against a "Lov" entry of the export's contents and registered
 * with the list-of-value mapper. When no match is found, they fall back to Text. Gaps and
 * unsupported options are reported through LogError and LogWarning while mapping continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Plugins.Table;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using PluginConfiguration = Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using PortletExportDto = Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class TablePortletMigrationMapper : PortletMigrationMapperBase<TableConfiguration>
    {
        public TablePortletMigrationMapper(IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger, IJsonOperations jsonOperations, INcJsonConverter converter) :
            base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(IList<ContentExportDto> contents, PortletExportDto mappedPortlet,
            TableConfiguration configuration,
            ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "Table";
            // Defaults apply when a property is missing: the table is not exportable and shows ten
            // rows per page.
            configuration.Exportable = GetBoolValue(dataToMap.Data.Properties, "exportable", false);
            configuration.PageSize = GetIntValue(dataToMap.Data.Properties, "pageSize", 10);
            // nthyColorRule is set to null explicitly, and migrated color rules go only into
            // RowColorRules.
            configuration.nthyColorRule = null;
            configuration.RowColorRules =
                GetColorRules(dataToMap.Data.Properties, "colorRulesBackground");
            configuration.CustomButtonsConfiguration =
                GetCustomButtons(dataToMap.Data.Properties, "flowConfigurations");
            // EditHandler must be created before the following lines assign its members.
            configuration.EditHandler = new PluginConfiguration.EditHandlerConfiguration();
            configuration.EditHandler.Crud = GetCrud(dataToMap.Data.Properties, "crudWorkflow");
            configuration.EditHandler.MultiSelect = GetBoolValue(dataToMap.Data.Properties, "multiSelect", false);
            configuration.EditHandler.QuickAction = GetQuickAction(dataToMap.Data.Properties, "dblClickWorkflow");
            configuration.EditHandler.OnlyNewRowsEditable =
                GetBoolValue(dataToMap.Data.Properties, "editableForNewRowsOnly", false);
            // The flag is still copied as read, and setting it only adds a warning.
            if (configuration.EditHandler.OnlyNewRowsEditable)
                LogWarning("'Editable for new rows only' not yet implemented");
            configuration.DefaultPresentationConfiguration = GetDefaultPresentation(dataToMap.Data.Properties);
            // Lov resolution for columns looks in dataToMap.Contents, the export's own content
            // list.
            configuration.ColumnsConfiguration =
                GetColumnsConfiguration(dataToMap.Contents, dataToMap.Data.Properties, "mappers");
        }

        /// <summary>
        /// Reads the array stored directly under propertyName and creates one TableColorRule per
        /// element. Field comes from FirstValue, Value from SecondValue and Color from Colour, with
        /// TextColor left null. Incomplete rules are kept, and each warning fires at most once per
        /// list.
        /// </summary>
        private List<TableColorRule> GetColorRules(IList<PortletPropertyExportDto> properties,
            string propertyName)
        {
            var rules = new List<TableColorRule>();
            var colorRuleArray = GetDictionaryArray(properties, propertyName);
            foreach (var element in colorRuleArray)
            {
                var rule = new TableColorRule
                {
                    Color = GetStringValue(element, "Colour", ""),
                    Value = GetStringValue(element, "SecondValue", ""),
                    Field = GetStringValue(element, "FirstValue", ""),
                    TextColor = null,
                    Operator = MapOperator(element)
                };
                rules.Add(rule);
            }

            if (rules.Any(x => string.IsNullOrEmpty(x.Field))) LogWarning("Color rules contain empty Fields");

            if (rules.Any(x => string.IsNullOrEmpty(x.Value))) LogWarning("Color rules contain empty Values");
            return rules;
        }

        /// <summary>
        /// Creates one button per element, numbering Id from 1 in array order, so three elements
        /// give Ids 1, 2 and 3. A missing AlwaysEnabled counts as true. LeftValue and RightValue
        /// become FirstValue and SecondValue.
        /// </summary>
        private List<PluginConfiguration.CustomButtonsConfiguration> GetCustomButtons(
            IList<PortletPropertyExportDto> properties, string propertyName)
        {
            var buttons = new List<PluginConfiguration.CustomButtonsConfiguration>();
            var array = GetDictionaryArray(properties, propertyName);
            var id = 1;
            foreach (var son in array)
            {
                var button = new PluginConfiguration.CustomButtonsConfiguration();
                button.Id = id++;
                button.AlwaysEnabled = GetBoolValue(son, "AlwaysEnabled", true);
                button.FirstValue = GetStringValue(son, "LeftValue", "");
                button.Name = GetStringValue(son, "DisplayName", "");
                button.SecondValue = GetStringValue(son, "RightValue", "");
                button.InputTable = GetStringValue(son, "DatasetName", null);
                button.Operator = GetCustomButtonOperator(GetStringValue(son, "Func", ""));
                var flow = GetDictionary(son, "CustomFlow");
                // Without a CustomFlow entry, the button gets an empty WorkflowId and
                // IsUserWorkflow false. With one, IsUserWorkflow is true only when
                // IsMachineWorkflow is present and false.
                button.WorkflowId = flow != null ? GetStringValue(flow, "Id", "") : "";
                button.IsUserWorkflow = flow is { } && !GetBoolValue(flow, "IsMachineWorkflow", true);
                buttons.Add(button);
            }

            // Buttons that are not always enabled must name a column in FirstValue; any number of
            // gaps reports a single error.
            if (buttons.Any(x => !x.AlwaysEnabled && string.IsNullOrEmpty(x.FirstValue)))
            {
                LogError("One or more custom buttons have empty Data Source Column value");
            }

            // Groups by WorkflowId, so buttons without a CustomFlow share the empty id and also
            // trigger this error. Example: workflow ids A, A, B give a group of two for A.
            if (buttons.GroupBy(x => x.WorkflowId).Any(x => x.Count() > 1))
                LogError("Custom buttons do not use unique workflows");

            // A value is required only for comparison operators. IsEmpty, IsNotEmpty and the empty
            // operator from an unknown code pass without one.
            if (buttons.Any(x => !x.AlwaysEnabled && string.IsNullOrEmpty(x.SecondValue) &&
                               (x.Operator == "IsGreaterThan" || x.Operator == "IsLessThan" ||
                                x.Operator == "IsGreaterThan" || x.Operator == "Equals" ||
                                x.Operator == "NotEquals" || x.Operator == "Contains")))
            {
                LogError("One or more custom buttons have empty Value property.");
            }

            return buttons;
        }

        /// <summary>
        /// Maps the exported Func codes "1" to "7" onto operator names. Any other input, including
        /// the empty default when Func is missing, gives an empty string.
        /// </summary>
        private string GetCustomButtonOperator(string func)
        {
            switch (func)
            {
                case "1":
                    return "Equals";
                case "2":
                    return "IsGreaterThan";
                case "3":
                    return "IsLessThan";
                case "4":
                    return "Contains";
                case "5":
                    return "NotEquals";
                case "6":
                    return "IsEmpty";
                case "7":
                    return "IsNotEmpty";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns a default CrudConfiguration when the property is missing or empty. Otherwise it
        /// copies the workflow id, the three edit flags and the input table. IsUserWorkflow is the
        /// inverse of IsMachineWorkflow, which defaults to true, so a missing flag means not a user
        /// workflow. The readOnly flag is checked only when a CRUD entry exists.
        /// </summary>
        private PluginConfiguration.CrudConfiguration GetCrud(IList<PortletPropertyExportDto> properties,
            string propertyName)
        {
            var crudConfig = new PluginConfiguration.CrudConfiguration();
            var crud = GetDictionary(properties, propertyName);
            if (crud != null && crud.Any())
            {
                crudConfig.Id = GetStringValue(crud, "Id", "");
                crudConfig.UpdateAction = GetBoolValue(crud, "CanUpdate", false);
                crudConfig.AddAction = GetBoolValue(crud, "CanCreate", false);
                crudConfig.DeleteAction = GetBoolValue(crud, "CanDelete", false);
                crudConfig.InputTable = GetStringValue(crud, "RootElementName", null);
                crudConfig.IsUserWorkflow = GetBoolValue(crud, "IsMachineWorkflow", true) != true;
                if (!crudConfig.UpdateAction && !crudConfig.AddAction && !crudConfig.DeleteAction)
                    LogWarning("At least one edit operation must be selected");
                if (GetBoolValue(properties, "readOnly", false))
                    LogWarning(
                        "Migrated portlet had 'Read only' flag which is no longer supported. To achieve the same behaviour please remove all edit operations");
            }

            return crudConfig;
        }

        /// <summary>
        /// Returns an empty Workflow when the property is missing. Only null short-circuits, so an
        /// empty dictionary still logs the warning and gets an empty Name, a null InputTable and a
        /// Guid.Empty Id.
        /// </summary>
        private PluginConfiguration.Workflow GetQuickAction(IList<PortletPropertyExportDto> properties,
            string propertyName)
        {
            var qAConfig = new PluginConfiguration.Workflow();
            var qa = GetDictionary(properties, propertyName);
            if (qa == null) return qAConfig;
            qAConfig.IsUserWorkflow = GetBoolValue(qa, "IsMachineWorkflow", true) != true;
            LogWarning(
                "User Action flag not supported from the UI. In case of any issues please unselect current workflow and select it again");
            qAConfig.Name = GetStringValue(qa, "Name", "");
            qAConfig.Id = GetGuidValue(qa, "Id", Guid.Empty);
            qAConfig.InputTable = GetStringValue(qa, "RootElementName", null);
            return qAConfig;
        }

        /// <summary>
        /// Builds the default sort from DefaultOrderBy, DefaultOrderByDirection and sortable, and
        /// warns when grouping was enabled.
        /// </summary>
        private DefaultPresentationConfiguration GetDefaultPresentation(
            IList<PortletPropertyExportDto> properties)
        {
            var dPConfig = new DefaultPresentationConfiguration();
            if (GetBoolValue(properties, "groupable", false))
                LogWarning("Group by option not yet implemented");
            dPConfig.SortConfiguration = new PluginConfiguration.SortConfiguration
            {
                Order = GetStringValue(properties, "DefaultOrderByDirection", null),
                SortBy = GetStringValue(properties, "DefaultOrderBy", null),
                Sortable = GetBoolValue(properties, "sortable", false)
            };
            // A direction without a sort column is dropped. Example: DefaultOrderByDirection "asc"
            // with no DefaultOrderBy leaves Order null.
            if (string.IsNullOrEmpty(dPConfig.SortConfiguration.SortBy))
                dPConfig.SortConfiguration.Order = null;
            return dPConfig;
        }

        /// <summary>
        /// Builds one column per entry of the propertyName array. Order counts from 1 in array
        /// order, Visible is the inverse of IsHidden, Width defaults to 150 and Precision comes
        /// from Length. Example: the third entry gets Order 3 and width 150 when Width is absent.
        /// </summary>
        private IEnumerable<ColumnConfiguration> GetColumnsConfiguration(
            IList<ContentExportDto> contents, IList<PortletPropertyExportDto> properties,
            string propertyName)
        {
            var columns = new List<ColumnConfiguration>();
            var array = GetDictionaryArray(properties, propertyName);
            uint order = 1;
            foreach (var column in array)
            {
                var col = new ColumnConfiguration();
                col.Id = GetGuidValue(column, "Code", Guid.Empty);
                col.DisplayName = GetStringValue(column, "ColumnName", "");
                col.Name = GetStringValue(column, "DatabaseColumn", "");
                col.Editable = GetBoolValue(column, "IsEditable", false);
                col.Order = order++;
                col.Precision = GetIntValue(column, "Length", 0);
                col.Visible = !GetBoolValue(column, "IsHidden", false);
                col.Width = GetIntValue(column, "Width", 150);
                col.DataType = GetColumDataType(column, "Editor");
                if (col.DataType == "Lov")
                {
                    // SingleOrDefault allows at most one "Lov" content entry; more raise
                    // InvalidOperationException. Without Lov content, or with empty data, the
                    // column keeps type Lov and gets no LovId.
                    var lovContent = contents.SingleOrDefault(x => x.ContentType == "Lov");
                    if (!string.IsNullOrEmpty(lovContent?.ContentData))
                    {
                        // The whole Lov list is deserialized again for every Lov column, and codes
                        // must be unique within it for SingleOrDefault below.
                        var lovList = converter.DeserializeObject<List<LovExportDto>>(lovContent.ContentData);
                        var lov = lovList.SingleOrDefault(x =>
                            x.Code == GetStringValue(column, "Lov", ""));
                        // An unknown Lov code changes the column to Text with a warning instead of
                        // leaving it unresolved.
                        if (lov == null)
                        {
                            LogWarning($"Column {col.Name} type has been changed to 'Text' because of missing Lov configuration");
                            col.DataType = "Text";
                        }
                        else
                        {
                            // The LovId comes from registering the export's Lov with the
                            // list-of-value mapper under this portlet's PortletInternalName.
                            col.LovId = listOfValueMigrationMapper.AddMapper(lov, PortletInternalName);
                        }
                    }
                }

                columns.Add(col);
            }


            // An empty column list is reported as an error, but the empty list is still returned.
            if (!columns.Any()) LogError("Please execute your query");
            return columns;
        }
    }
}
