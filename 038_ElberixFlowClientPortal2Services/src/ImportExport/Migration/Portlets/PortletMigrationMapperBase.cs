/*
 * Turns one exported portlet into a new portlet DTO with a serialized configuration of type T,
 * leaving portlet-specific mapping to subclasses. Map runs a fixed sequence on a fresh T: basic
 * properties, listeners, the subclass's MapPortletData, auto-refresh settings and, when T is a
 * StandardDataSourceConfiguration, query and workflow data. It then asks the logger whether any
 * error was recorded for the portlet and stores the answer as the state. The protected value
 * getters forward to IJsonOperations. LogError and LogWarning tag each entry with the internal
 * name that MapBasicProperties sets first.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MappedPortletExportDto = Elberix.Flow.Client.Portal2.Dto.ImportExport.PortletExportDto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets;

/// <summary>
/// T needs a parameterless constructor because Map creates a new configuration on every call. The
/// factory builds one mapper per exported portlet and assigns PortletToMap before returning it.
/// </summary>
public abstract class PortletMigrationMapperBase<T> : IPortletMigrationMapper where T : PluginConfigurationBase, new()
{
    /// <summary>
    /// The input portlet; it starts as an empty ExportDto, which the factory replaces before
    /// handing the mapper out.
    /// </summary>
    public ExportDto<PortletExportDto> PortletToMap { get; set; }
    /// <summary>
    /// The output object; Map fills and returns this same instance rather than a new one, so
    /// calling Map twice writes over the first result.
    /// </summary>
    public MappedPortletExportDto MappedPortlet { get; set; }

    protected readonly IListOfValueMigrationMapper listOfValueMigrationMapper;
    protected readonly INcJsonConverter converter;
    private readonly IMigrationLogger migrationLogger;
    private readonly IJsonOperations jsonOperations;

    /// <summary>
    /// Empty until Map sets it from the portlet's internal name, so a log call made before then
    /// carries an empty name.
    /// </summary>
    protected string PortletInternalName { get; private set; } = "";

    protected PortletMigrationMapperBase(
        IListOfValueMigrationMapper listOfValueMigrationMapper,
        IMigrationLogger migrationLogger,
        IJsonOperations jsonOperations,
        INcJsonConverter converter
    )
    {
        // Each dependency is required; a null one fails construction with ArgumentNullException
        // instead of failing later inside Map.
        this.listOfValueMigrationMapper = listOfValueMigrationMapper ?? throw new ArgumentNullException(nameof(listOfValueMigrationMapper));
        this.migrationLogger = migrationLogger ?? throw new ArgumentNullException(nameof(migrationLogger));
        this.jsonOperations = jsonOperations ?? throw new ArgumentNullException(nameof(jsonOperations));
        this.converter = converter ?? throw new ArgumentNullException(nameof(converter));

        // Both DTOs are created here so neither property is null before the factory assigns the
        // real input.
        MappedPortlet = new MappedPortletExportDto();
        PortletToMap = new ExportDto<PortletExportDto>();
    }

    public virtual MappedPortletExportDto Map()
    {
        // A new configuration for each call, so no settings carry over between runs.
        var configuration = new T();

        // Basic properties go first because they set PortletInternalName, which every later log
        // call uses.
        MapBasicProperties(PortletToMap.Contents, MappedPortlet, configuration, PortletToMap);
        MapListeners(PortletToMap.Contents, MappedPortlet, configuration, PortletToMap);

        // Subclass-specific mapping runs after listeners and before the shared auto-refresh and
        // data-source steps.
        MapPortletData(PortletToMap.Contents, MappedPortlet, configuration, PortletToMap);

        MapAutoRefreshConfiguration(configuration, PortletToMap);

        // Acts only when T is a StandardDataSourceConfiguration; for other types this step changes
        // nothing.
        MapStandardDataSourceData(configuration);

        // Checked after every mapping step, so an error logged by any of them turns the state to
        // Error.
        bool anyError = IsAnyErrorInPortlet(MappedPortlet);

        MappedPortlet.PortletState = anyError ? PortletState.Error : PortletState.Copied;

        // Serialized last so every change made above is included in the stored string.
        MappedPortlet.Configuration = converter.SerializeObject(configuration);

        return MappedPortlet;
    }

    private void MapBasicProperties(IList<ContentExportDto> contents, MappedPortletExportDto mappedPortlet, T configuration, ExportDto<PortletExportDto> portletToMap)
    {
        // PortletInternalName and UniqueIdentifier both take the internal name, so the error check
        // in Map passes the logger the same key that LogError writes with.
        PortletInternalName = portletToMap.Data.InternalName;
        mappedPortlet.Id = portletToMap.Data.OldId;
        mappedPortlet.UniqueIdentifier = portletToMap.Data.InternalName;

        mappedPortlet.Title = portletToMap.Data.Title;

        // Read with a default of false.
        configuration.IsTitleEnabled = GetBoolValue(PortletToMap.Data.Properties, "isTitleEnabled");
    }

    private bool IsAnyErrorInPortlet(MappedPortletExportDto mappedPortlet)
    {
        return migrationLogger.IsAnyErrorInPortlet(mappedPortlet.UniqueIdentifier);
    }

    /// <summary>
    /// Builds one listener per sender and fills its event list from the commands it recognizes. A
    /// ListenersConfiguration is assigned even when there are no senders, so the configuration
    /// holds an empty one rather than none.
    /// </summary>
    protected void MapListeners(IList<ContentExportDto> contents, MappedPortletExportDto mappedPortlet, T configuration, ExportDto<PortletExportDto> portletToMap)
    {
        var configurationMapping = new ListenersConfiguration();
        configuration.ListenersConfiguration = configurationMapping;
        if (portletToMap?.Data?.Senders == null)
        {
            return;
        }

        // The command loop below does not depend on the sender, so every sender ends up with the
        // same set of events. A sender whose commands match nothing still gets a listener with an
        // empty list.
        foreach (var sender in portletToMap.Data.Senders)
        {
            var listenerConfiguration = new ListenerConfiguration
            {
                From = new ListenerFrom
                {
                    Id = sender.SenderId,
                },
                Events = new List<Event>()
            };

            // For each command, the Command content entry is looked up and deserialized again.
            // SingleOrDefault throws if more than one content has type Command, and a missing or
            // empty one skips the command.
            foreach (var commandExportDto in portletToMap.Data.Commands)
            {
                var commandContent = contents.SingleOrDefault(x => x.ContentType == "Command");
                if (string.IsNullOrEmpty(commandContent?.ContentData))
                {
                    continue;
                }

                var commands = converter.DeserializeObject<List<CommandExportDto>>(commandContent.ContentData);
                // Commands are matched by id; duplicate ids in the list make SingleOrDefault
                // throw, and no match skips the command.
                var command = commands.SingleOrDefault(x => x.Id == commandExportDto.CommandId);
                if (command == null)
                {
                    continue;
                }

                // Four codes become events, two of them renamed: onRowSelected to onRowSelection,
                // and onGenericTreeNodeSelected to onTreeNodeSelection. Any other code adds
                // nothing, and each continue moves on to the next command.
                switch (command.Code)
                {
                    case "onRowSelected":
                        listenerConfiguration.Events.Add(new Event { Enabled = true, Name = "onRowSelection" });
                        continue;
                    case "onRefresh":
                        listenerConfiguration.Events.Add(new Event { Enabled = true, Name = "onRefresh" });
                        continue;
                    case "onFilter":
                        listenerConfiguration.Events.Add(new Event { Enabled = true, Name = "onFilter" });
                        continue;
                    case "onGenericTreeNodeSelected":
                        listenerConfiguration.Events.Add(new Event { Enabled = true, Name = "onTreeNodeSelection" });
                        continue;
                }
            }

            configurationMapping.Listeners.Add(listenerConfiguration);
        }
    }

    /// <summary>
    /// Uses only the first query. A null or empty list, or a null first entry, yields an empty
    /// QueryConfiguration, which MapStandardDataSourceData then counts as an empty query.
    /// </summary>
    protected QueryConfiguration GetSingleQuery(ExportDto<PortletExportDto> dataToMap)
    {
        var configuration = new QueryConfiguration();

        if (dataToMap.Data.Queries == null || !dataToMap.Data.Queries.Any())
        {
            return configuration;
        }

        var query = dataToMap.Data.Queries[0];
        if (query != null)
        {
            configuration.ConnectorName = query.ConnectorName;
            configuration.QueryText = query.Value;
        }

        return configuration;
    }

    /// <summary>
    /// Follows the same pattern as GetSingleQuery: only the first workflow is used. The cache and
    /// global-variable flags are read from portlet properties, defaulting to false, and only when a
    /// first workflow exists.
    /// </summary>
    protected WorkflowConfiguration GetSingleWorkflow(ExportDto<PortletExportDto> dataToMap)
    {
        var configuration = new WorkflowConfiguration();

        if (dataToMap.Data.Workflows == null || !dataToMap.Data.Workflows.Any())
        {
            return configuration;
        }

        var workflow = dataToMap.Data.Workflows[0];
        if (workflow != null)
        {
            configuration.Id = workflow.WorkflowId.ToString();
            configuration.OutputVariable = workflow.OutputVariable;

            configuration.UseIndividualCache = GetBoolValue(dataToMap.Data.Properties, "useIndividualCache");
            configuration.UseGlobalVariables = GetBoolValue(dataToMap.Data.Properties, "useGlobalVariables");
        }

        return configuration;
    }

    /// <summary>
    /// Reads the type stored under the key named by editor and rewrites four types. Date and Time
    /// become DateTime, and TablePropertyLov and LinkDisplay become Text, each with a warning. Any
    /// other value passes through unchanged.
    /// </summary>
    protected string GetColumDataType(Dictionary<string, object> column, string editor)
    {
        var columnDataType = GetStringValue(column, editor);

        if(columnDataType == "Date")
        {
            LogWarning("Date column type mapped to DateTime type");
            columnDataType = "DateTime";
        }
        else if (columnDataType == "Time")
        {
            LogWarning("Time column type mapped to DateTime type");
            columnDataType = "DateTime";
        }
        else if (columnDataType == "TablePropertyLov")
        {
            LogWarning("TablePropertyLov column type mapped to Text type");
            columnDataType = "Text";
        }
        else if (columnDataType == "LinkDisplay")
        {
            LogWarning("LinkDisplay column type mapped to Text type");
            columnDataType = "Text";
        }

        return columnDataType;
    }

    /// <summary>
    /// Renumbers the Func operator code read from the row: 5 becomes 2, 2 becomes 3, 3 becomes 4
    /// and 4 becomes 5. Every other value, including the default 0 when Func is absent, stays as it
    /// is; for example, Func 3 yields 4.
    /// </summary>
    protected int MapOperator(Dictionary<string, object> row)
    {
        var oldOperator = GetIntValue(row, "Func", 0);
        var newOperator = oldOperator;

        if (oldOperator == 5)
        {
            newOperator = 2;
        }
        else if (oldOperator == 2)
        {
            newOperator = 3;
        }
        else if (oldOperator == 3)
        {
            newOperator = 4;
        }
        else if (oldOperator == 4)
        {
            newOperator = 5;
        }

        return newOperator;
    }

    /// <summary>
    /// Subclasses fill the mapped portlet and the configuration with portlet-specific data here,
    /// after listeners and before the auto-refresh and data-source steps.
    /// </summary>
    protected abstract void MapPortletData(IList<ContentExportDto> contents, MappedPortletExportDto mappedPortlet, T configuration, ExportDto<PortletExportDto> dataToMap);

    /// <summary>
    /// Always replaces the auto-refresh settings, so any value a subclass set in MapPortletData is
    /// lost. Refreshable defaults to false and the interval to 0 when the properties are absent.
    /// </summary>
    private void MapAutoRefreshConfiguration(T configuration, ExportDto<PortletExportDto> portletToMap)
    {
        configuration.AutoRefreshConfiguration = new AutoRefreshConfiguration
        {
            Refreshable = GetBoolValue(portletToMap.Data.Properties, "refreshable", false),
            TimeInterval = GetIntValue(portletToMap.Data.Properties, "refreshTime", 0),
        };
    }

    /// <summary>
    /// Some portlets have standard data Source information similar to:
    /// DataSourceType
    /// Queries
    /// Workflow
    ///
    /// Map it here to avoid duplication
    /// </summary>
    /// <param name="configuration"></param>
    private void MapStandardDataSourceData(T configuration)
    {
        if (configuration is StandardDataSourceConfiguration standardDataSourceConfiguration)
        {
            standardDataSourceConfiguration.DataSourceType = PortletToMap.Data.DataSourceType;

            standardDataSourceConfiguration.Query = GetSingleQuery(PortletToMap);
            standardDataSourceConfiguration.Workflow = GetSingleWorkflow(PortletToMap);

            // A query counts as empty if either its connector or its text is missing; a workflow
            // counts as empty if either its id or its output variable is missing.
            var queryIsEmpty = string.IsNullOrEmpty(standardDataSourceConfiguration.Query.ConnectorName) || string.IsNullOrEmpty(standardDataSourceConfiguration.Query.QueryText);
            var workflowIsEmpty = string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow.Id) || string.IsNullOrEmpty(standardDataSourceConfiguration.Workflow.OutputVariable);
            var typeIsEmpty = string.IsNullOrEmpty(standardDataSourceConfiguration.DataSourceType);

            // && binds tighter than ||, so this reads: query and workflow both empty, or type
            // empty. With a type set, a complete query and an empty workflow, nothing is logged;
            // with no type, an error is logged even when the query is complete.
            if (queryIsEmpty && workflowIsEmpty || typeIsEmpty)
            {
                LogError($"Portlet Data Source not configured properly");
            }
        }
    }

    /// <summary>
    /// True when the text holds braces around word characters only, such as "{userId}" or "{}";
    /// "{a-b}" does not match, and null or empty text returns false.
    /// </summary>
    protected bool StringHasVariables(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return false;
        }

        return Regex.IsMatch(s, @"{\w*}");
    }

    /// <summary>
    /// These getters only forward to IJsonOperations, giving subclasses its property-list and
    /// dictionary overloads.
    /// </summary>
    protected int GetIntValue(IList<PortletPropertyExportDto> properties, string propertyName, int defaultValue)
    {
        return jsonOperations.GetIntValue(properties, propertyName, defaultValue);
    }

    protected int GetIntValue(Dictionary<string, object> obj, string propertyName, int defaultValue)
    {
        return jsonOperations.GetIntValue(obj, propertyName, defaultValue);
    }

    protected string GetStringValue(IList<PortletPropertyExportDto> properties, string propertyName, string defaultValue = "")
    {
        return jsonOperations.GetStringValue(properties, propertyName, defaultValue);
    }

    protected string GetStringValue(Dictionary<string, object> obj, string propertyName, string defaultValue = "")
    {
        return jsonOperations.GetStringValue(obj, propertyName, defaultValue);
    }

    protected bool GetBoolValue(IList<PortletPropertyExportDto> properties, string propertyName, bool defaultValue = false)
    {
        return jsonOperations.GetBoolValue(properties, propertyName, defaultValue);
    }

    protected bool GetBoolValue(Dictionary<string, object> obj, string propertyName, bool defaultValue = false)
    {
        return jsonOperations.GetBoolValue(obj, propertyName, defaultValue);
    }

    protected Guid GetGuidValue(Dictionary<string, object> obj, string propertyName, Guid defaultValue)
    {
        return jsonOperations.GetGuidValue(obj, propertyName, defaultValue);
    }

    protected Dictionary<string, object>[] GetDictionaryArray(IList<PortletPropertyExportDto> properties, string propertyName)
    {
        return jsonOperations.GetDictionaryArray(properties, propertyName);
    }

    protected Dictionary<string, object>[] GetDictionaryArray(Dictionary<string, object> obj, string propertyName)
    {
        return jsonOperations.GetDictionaryArray(obj, propertyName);
    }

    protected Dictionary<string, object> GetDictionary(IList<PortletPropertyExportDto> properties, string propertyName)
    {
        return jsonOperations.GetDictionary(properties, propertyName);
    }

    protected Dictionary<string, object> GetDictionary(Dictionary<string, object> obj, string propertyName)
    {
        return jsonOperations.GetDictionary(obj, propertyName);
    }

    /// <summary>
    /// Logs with isError set, under PortletInternalName, the same key that Map later passes to the
    /// logger's error check.
    /// </summary>
    protected void LogError(string log)
    {
        migrationLogger.Log(PortletInternalName, log, isError: true);
    }

    /// <summary>
    /// Same as LogError but with isError false.
    /// </summary>
    protected void LogWarning(string log)
    {
        migrationLogger.Log(PortletInternalName, log, isError: false);
    }

}
