/*
 * Converts an old-portal Kanban portlet into the new Kanban configuration. MapPortletData
 * deserializes the stored JSON configuration once and hands each section, possibly null, to a
 * private helper that builds a fresh object. The sections are the card layout and colour rules,
 * the board columns, the tasks data source with its derived grid columns, and the double-click and
 * drop workflows. Each section mapper called from MapPortletData returns a non-null object or list
 * even when its input is null, so a missing old section yields defaults rather than an exception.
 * Missing required settings are reported through LogError while mapping continues.
 */
using AutoMapper.Internal;
using Newtonsoft.Json.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Kanban;
using Elberix.Flow.Client.Portal2.Plugins.Kanban.Model;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CardConfiguration = Elberix.Flow.Client.Portal2.Plugins.Kanban.Model.CardConfiguration;
using CardDataRow = Elberix.Flow.Client.Portal2.Plugins.Kanban.Model.CardDataRow;
using ColumnConfiguration = Elberix.Flow.Client.Portal2.Plugins.Kanban.Model.ColumnConfiguration;
using KanbanConfiguration = Elberix.Flow.Client.Portal2.Plugins.Kanban.KanbanConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Mappers
{
    public class KanbanPortletMigrationMapper : PortletMigrationMapperBase<KanbanConfiguration>
    {
        public KanbanPortletMigrationMapper(
            IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger,
            IJsonOperations jsonOperations,
            INcJsonConverter converter) : base(listOfValueMigrationMapper, migrationLogger, jsonOperations, converter)
        {
        }

        protected override void MapPortletData(
            IList<ContentExportDto> contents,
            Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto mappedPortlet,
            KanbanConfiguration configuration,
            Elberix.Flow.Client.Portal.Dto.ImportExport.ExportDto<Elberix.Flow.Client.Portal.Dto.ImportExport.PortletExportDto> dataToMap)
        {
            mappedPortlet.PortletType = "Kanban";

            // If deserialization gives null, every ?. below passes null down and each helper falls
            // back to an empty or default value.
            var oldPortalConfiguration = converter.DeserializeObject<OldPortalModels.Kanban.KanbanConfiguration>(dataToMap.Data.Configuration);

            configuration.CardConfiguration = MapCardConfiguration(oldPortalConfiguration?.CardConfiguration);
            // Must follow the line above, because it writes into the CardConfiguration that
            // MapCardConfiguration has just created, which is never null.
            configuration.CardConfiguration.CardColoringRows = MapCardColoringRows(oldPortalConfiguration?.ColorRulesConfiguration);
            configuration.KanbanColumnsConfiguration = MapKanbanColumnsConfiguration(oldPortalConfiguration?.ColumnsConfigurations);
            configuration.TasksDataSource = MapTasksDataSource(oldPortalConfiguration?.TasksDatasource);
            // Reads the same old data source as the line above but builds the grid column list
            // independently, so a null source gives a default TasksDataSource and an empty column
            // list.
            configuration.ColumnsConfiguration = MapDataSourceColumns(oldPortalConfiguration?.TasksDatasource);
            configuration.DoubleClickTask = MapFlowTask(oldPortalConfiguration?.FlowConfiguration?.DoubleClickTask);
            configuration.DropTask = MapFlowTask(oldPortalConfiguration?.FlowConfiguration?.DropTask);
        }

        /// <summary>
        /// Copies the header text and up to four data rows in the fixed order one to four; rows
        /// that are null or have neither label nor text are dropped by MapCardRow.
        /// </summary>
        private CardConfiguration MapCardConfiguration(OldPortalModels.Kanban.CardConfiguration cardConfiguration)
        {
            var newCardConfiguration = new CardConfiguration();
            newCardConfiguration.Header = cardConfiguration?.DataRowHeader?.Text;
            newCardConfiguration.HeaderHasVariables = StringHasVariables(newCardConfiguration.Header);
            
            MapCardRow(newCardConfiguration.CardDataRows, cardConfiguration?.DataRowOne);
            MapCardRow(newCardConfiguration.CardDataRows, cardConfiguration?.DataRowTwo);
            MapCardRow(newCardConfiguration.CardDataRows, cardConfiguration?.DataRowThree);
            MapCardRow(newCardConfiguration.CardDataRows, cardConfiguration?.DataRowFour);

            return newCardConfiguration;
        }

        private void MapCardRow(List<CardDataRow> cardsCardDataRows, OldPortalModels.Kanban.CardDataRow cardConfigurationDataRow)
        {
            if (cardConfigurationDataRow == null)
            {
                return;
            }

            // A row is kept when at least one of label or text is non-empty; a row with only a
            // label keeps its null or empty text as it is.
            var hasLabelData = !string.IsNullOrEmpty(cardConfigurationDataRow.Label);
            var hasTextData = !string.IsNullOrEmpty(cardConfigurationDataRow.Text);
            if (hasLabelData || hasTextData)
            {
                var newCardDataRow = new CardDataRow();
                newCardDataRow.Label = cardConfigurationDataRow.Label;
                newCardDataRow.LabelHasVariables = StringHasVariables(newCardDataRow.Label);
                newCardDataRow.Text = cardConfigurationDataRow.Text;
                newCardDataRow.TextHasVariables = StringHasVariables(newCardDataRow.Text);
                // OrderId is the count before adding, so kept rows are numbered 0, 1, 2 without
                // gaps; e.g. if DataRowTwo is blank, DataRowThree gets OrderId 1.
                newCardDataRow.OrderId = cardsCardDataRows.Count;
                cardsCardDataRows.Add(newCardDataRow);
            }
        }
        

        /// <summary>
        /// Returns an empty list when the old colour rules are missing; otherwise it adds one row
        /// per old rule in the old order, with OrderId taken from the old Position rather than
        /// renumbered.
        /// </summary>
        private List<CardColoringRow> MapCardColoringRows(ColorRulesConfiguration colorRulesConfiguration)
        {
            var result = new List<CardColoringRow>();
            if (colorRulesConfiguration != null)
            {
                foreach (var colorRule in colorRulesConfiguration.ColorRules)
                {
                    var newColorRule = new CardColoringRow();
                    newColorRule.Color = colorRule.Colour;
                    newColorRule.Condition = TranslateCondition(colorRule.Func);
                    // The variable flags are fixed to false here instead of being derived with
                    // StringHasVariables as they are for card rows.
                    newColorRule.ConditionHasVariable = false;
                    newColorRule.ConditionValue = colorRule.SecondValue;
                    newColorRule.Field = colorRule.FirstValue;
                    newColorRule.FieldHasVariable = false;
                    newColorRule.OrderId = colorRule.Position;
                    newColorRule.ValueHasVariable = false;
                  
                    result.Add(newColorRule);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps the old condition codes "1" to "7" onto condition names, e.g. "3" becomes
        /// "IsLessThan"; any other code, including null, gives an empty string.
        /// </summary>
        private string TranslateCondition(string func)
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

        private List<ColumnConfiguration> MapKanbanColumnsConfiguration(IEnumerable<OldPortalModels.Kanban.ColumnConfiguration> columnsConfiguration)
        {
            var result = new List<ColumnConfiguration>();
            if (columnsConfiguration != null && columnsConfiguration.Any())
            {
                foreach (var columnConfig in columnsConfiguration)
                {
                    var newColumn = new ColumnConfiguration
                    {
                        Visible = columnConfig.Visible,
                        Text = columnConfig.Text,
                        OrderId = columnConfig.OrderId,
                        MaxCount = columnConfig.NoMaxCountLimit ? null : columnConfig.MaxCount,
                        MinCount = null,
                        StatusValue = columnConfig.StatusValue,
                        HeaderColor = columnConfig.Color
                    };
                    result.Add(newColumn);
                }
            }

            // Null and empty input both reach this point with an empty list, so the error is
            // logged in either case and the empty list is still returned.
            if (!result.Any())
            {
                LogError("Kanban portlet has no columns");
            }
            return result;
        }

        /// <summary>
        /// Derives the grid columns from the three task column names in the fixed order id, status,
        /// order-id, each as a visible Text column whose display name equals its name.
        /// </summary>
        private IEnumerable<Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource.ColumnConfiguration> MapDataSourceColumns(TasksDatasource tasksDatasource)
        {
            var columnsConfiguration = new List<Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource.ColumnConfiguration>();
            // A null source returns an empty list without logging; missing names on a present
            // source are reported by MapTasksDataSource instead.
            if (tasksDatasource == null)
            {
                return columnsConfiguration;
            }

            // The counter only advances for names that are present, so Order values stay
            // consecutive; e.g. with no status column the id column gets 0 and the order-id column
            // gets 1.
            var orderConfigIndex = 0u;
            if (!string.IsNullOrEmpty(tasksDatasource.TaskIdColumnName))
            {
                columnsConfiguration.Add(new Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource.ColumnConfiguration()
                {
                    DisplayName = tasksDatasource.TaskIdColumnName,
                    Name = tasksDatasource.TaskIdColumnName,
                    Visible = true,
                    DataType = "Text",
                    Order = orderConfigIndex++,

                });
            }
            if (!string.IsNullOrEmpty(tasksDatasource.TaskStatusColumnName))
            {
                columnsConfiguration.Add(new Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource.ColumnConfiguration()
                {
                    DisplayName = tasksDatasource.TaskStatusColumnName,
                    Name = tasksDatasource.TaskStatusColumnName,
                    Visible = true,
                    DataType = "Text",
                    Order = orderConfigIndex++,

                });
            }
            if (!string.IsNullOrEmpty(tasksDatasource.TaskOrderIdColumnName))
            {
                columnsConfiguration.Add(new Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource.ColumnConfiguration()
                {
                    DisplayName = tasksDatasource.TaskOrderIdColumnName,
                    Name = tasksDatasource.TaskOrderIdColumnName,
                    Visible = true,
                    DataType = "Text",
                    Order = orderConfigIndex++,

                });
            }

            return columnsConfiguration;
        }

        private Elberix.Flow.Client.Portal2.Plugins.Kanban.Model.TasksDataSource MapTasksDataSource(TasksDatasource tasksDatasource)
        {
            var result = new Elberix.Flow.Client.Portal2.Plugins.Kanban.Model.TasksDataSource();

            // A null old source returns a default object and logs nothing, unlike a present source
            // with empty column names below.
            if (tasksDatasource == null)
            {
                return result;
            }

            result.TaskIdColumnName = tasksDatasource.TaskIdColumnName;
            result.TaskStatusColumnName = tasksDatasource.TaskStatusColumnName;
            result.TaskOrderIdColumnName = tasksDatasource.TaskOrderIdColumnName;
            result.TaskOrderSortDirection = GetSortDirection(tasksDatasource.TaskOrderSortDirection);

            // Each empty name is logged separately, so a source with all three missing produces
            // three errors, and the values are still returned as found.
            if (string.IsNullOrEmpty(result.TaskIdColumnName))
            {
                LogError("Task Identity Column can not be empty");
            }
            if (string.IsNullOrEmpty(result.TaskStatusColumnName))
            {
                LogError("Task Status Column can not be empty");
            }
            if (string.IsNullOrEmpty(result.TaskOrderIdColumnName))
            {
                LogError("Task Order Sort Column can not be empty");
            }

            return result;
        }

        /// <summary>
        /// The parameter is an object, and three shapes are recognised: a plain string, a JObject
        /// with a "value" key, or a Dictionary with a "value" entry; null and any other shape yield
        /// "asc".
        /// </summary>
        private string GetSortDirection(object sortDirection)
        {
            if (sortDirection == null)
            {
                return "asc";
            }
            if (sortDirection is string s)
            {
                // Contains is case-sensitive, so "desc" anywhere in the string, e.g. "column
                // desc", selects descending, while "DESC" falls through to "asc".
                if ((s).Contains("desc"))
                {
                    return "desc";
                }
                else
                {
                    return "asc";
                }

            } if (sortDirection is JObject jObj && jObj.ContainsKey("value"))
            {
                // Unlike the string and dictionary branches, a non-empty value is returned as it
                // is rather than reduced to "asc" or "desc"; e.g. "descending" comes back
                // unchanged.
                var val = jObj.GetValue("value").ToString();
                if (!string.IsNullOrEmpty(val))
                {
                    return val;
                }
                else
                {
                    return "asc";
                }
            }
            else if (sortDirection is Dictionary<string, object> d && d.Count == 2 && d.ContainsKey("value"))
            {
                if (d["value"].ToString().Contains("desc"))
                {
                    return "desc";
                }
                else
                {
                    return "asc";
                }
            }
            return "asc";
        }

        /// <summary>
        /// Always returns a Workflow object, left at its defaults when there is no old workflow;
        /// otherwise InputTable is set to the fixed name "InputTable" and the user flag is the
        /// inverse of the old machine flag.
        /// </summary>
        private Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Workflow MapFlowTask(OldPortalModels.Common.Workflow flowConfiguration)
        {
            var flowModel = new Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Workflow();
            if (flowConfiguration != null)
            {
                flowModel.Id = flowConfiguration.Id;
                flowModel.InputTable = "InputTable";
                flowModel.IsUserWorkflow = !flowConfiguration.IsMachineWorkflow;
                flowModel.Name = flowConfiguration.Name;
            }

            return flowModel;
        }
    }
}
