/*
 * Registers the Table portlet plugin and maintains the JSON settings stored on its portlet
 * instances. Install seeds the plugin row, its commands and its translations with raw SQL. The
 * other methods read the portlet's "mappers", "flowConfigurations", "crudWorkflow" and
 * "dblClickWorkflow" properties to list translatable texts, linked workflows and lists of values,
 * or rewrite codes and workflow ids from caller-supplied mappings. Typed reads use NServiceKit's
 * JsonSerializer, while read-modify-write passes use the injected JavaScriptSerializer on dynamic
 * dictionaries, so unknown JSON fields survive re-serialization. The only state is the injected
 * services; each rewrite is persisted per property through portletPropertyService.Set.
 */
namespace ElbeRix.Portal.PortletPlugin.Table
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Script.Serialization;
    using DAL.Repositories;
    using DTO.ImportExport;
    using Interfaces;
    using PortletPlugin.Models.Mappers;
    using NServiceKit.Text;
    using WorkflowType = ElbeRix.Portal.Interfaces.WorkflowType;

    /// <summary>
    /// Implements several plugin contracts at once; several members (query ids, portlet ids,
    /// validation, empty configuration) are deliberately inert for this plugin.
    /// </summary>
    public class TablePluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        /// <summary>
        /// Gives repository access for loading a portlet with its Properties collection, used
        /// wherever a method must scan properties by key.
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;
        /// <summary>
        /// Used only for the dynamic read-modify-write passes, where JSON objects come back as
        /// string-keyed dictionaries that can be edited in place and serialized again.
        /// </summary>
        private readonly JavaScriptSerializer serializer;

        /// <summary>
        /// Must stay equal to the 'Table' literal in Install's SQL, because the Command rows find
        /// their PluginId by looking up this code.
        /// </summary>
        private const string PluginCode = "Table";

        public TablePluginPackage(PortalUnitOfWork portalUnitOfWork, IExecuteRawSqlService executeRawSqlService,
            IPortletPropertyService portletPropertyService, JavaScriptSerializer serializer)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public string Code
        {
            get { return TablePluginPackage.PluginCode; }
        }

        public string Description { get; private set; }

        /// <summary>
        /// Statement order matters: the Plugin row must exist before the Command inserts, whose
        /// subqueries resolve PluginId by code, and each Translation row must exist before the
        /// TranslationValue rows that look up its Id. Returns null rather than an empty error list,
        /// so callers must treat null as success.
        /// </summary>
        public IList<IError> Install()
        {
            executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Table', 'Table', 0, 0)", false);

            // The same command code may be inserted under both CommandType values (onRowSelected
            // and onRefresh are), so a command is identified by code and type together.
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'Table' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'Table' ))", false);

            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'Table' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'Table' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'Table' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'Table' ))", false);

            // TRANSLATIONS 
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Button','Export')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'OK_Button','OK')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Question','Select an export method')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text1','Full')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text2','Current page')", false);

            // Each subquery must yield exactly one Id, so translation codes must be unique in the
            // Translation table when Install runs; a duplicate code makes the scalar subquery
            // fail.
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Export',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','OK',(SELECT Id FROM [Translation] WHERE CODE = 'OK_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Select an export method',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Question'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Full',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Current page',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            // The Polish and Swedish blocks reuse the same five codes as the English block, giving
            // one value per language per code.
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Eksportuj',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','OK',(SELECT Id FROM [Translation] WHERE CODE = 'OK_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Wybierz metodę eksportu',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Question'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Wszystko',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Bieżąca strona',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Exportera',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','OK',(SELECT Id FROM [Translation] WHERE CODE = 'OK_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Välj en exportmetod',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Question'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Allt',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Aktuell sida',(SELECT Id FROM [Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            return null;
        }

        /// <summary>
        /// Builds a flat key-to-text map from the portlet's mappers and flow configurations.
        /// Example: a mapper with Code "m1" and ColumnName "Price" yields "m1-DatabaseColumn" -&gt;
        /// "Price". Either property may be absent and is then skipped.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var translatablePair = new Dictionary<string, string>();
            var portlet = portalUnitOfWork.PortletRepository.GetById(id);
            // SingleOrDefault throws if the portlet holds more than one "mappers" property; zero
            // gives null and skips the block.
            var mapperProperty = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "mappers");

            if (mapperProperty != null)
            {
                var mappers = JsonSerializer.DeserializeFromString<List<Mapper>>(mapperProperty.PropertyValue);

                foreach (var mapper in mappers)
                {
                    // Dictionary.Add throws on a repeated key, so mapper codes must be unique
                    // within the list.
                    translatablePair.Add($"{mapper.Code}-DatabaseColumn", mapper.ColumnName);
                }
            }

            var flowActionsProperty = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "flowConfigurations");
            if (flowActionsProperty != null)
            {
                var flowActions = JsonSerializer.DeserializeFromString<List<FlowConfiguration>>(flowActionsProperty.PropertyValue);
                foreach (var flowAction in flowActions)
                {
                    // The "-DisplayName" suffix keeps flow keys apart from mapper keys even when a
                    // flow and a mapper share a code.
                    translatablePair.Add($"{flowAction.Code}-DisplayName", flowAction.DisplayName);
                }
            }

            return translatablePair;
        }

        /// <summary>
        /// Replaces every Code in the mappers and flowConfigurations lists with a new GUID and
        /// returns old code -&gt; new code. The map is shared across both properties, so a code
        /// used in both receives the same GUID: mappers "c1" and flow "c1" both become, say, g, and
        /// the result holds "c1" -&gt; g. Each property is saved as soon as it is rewritten.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            Dictionary<string, string> translatablePair = new Dictionary<string, string>();

            // get all portlet properties
            var portletProperties = portalUnitOfWork.PortletRepository.GetById(portletId).Properties
                .Where(x => x.PropertyKey == "flowConfigurations" || x.PropertyKey == "mappers");

            // for each property
            foreach (var portletProperty in portletProperties)
            {
                // get the configuration
                List<dynamic> configuration = serializer.Deserialize<List<dynamic>>(portletProperty.PropertyValue);

                // for each configuration
                foreach (dynamic customAction in configuration)
                {
                    // get old code
                    string oldCode = customAction["Code"];

                    // set a new id
                    customAction["Code"] = translatablePair.ContainsKey(oldCode) ? translatablePair[oldCode] : Guid.NewGuid().ToString();

                    // save old code and id to translatablePair
                    translatablePair[oldCode] = customAction["Code"].ToString();
                }

                // serialize a new configuration
                string newValue = serializer.Serialize(configuration);
                // save to db
                portletPropertyService.Set(portletProperty.Id, newValue);
            }

            // Callers can use this map to re-key translations gathered under the old codes.
            return translatablePair;
        }

        /// <summary>
        /// Intentionally empty: this plugin stores no query ids to remap.
        /// </summary>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// Remaps workflow references from old ids to new ones. The crud and double-click objects
        /// get Id, Name and, when the target has one, RootElementName; custom flows inside
        /// flowConfigurations get only Id and Name. A mapping whose target Id is Guid.Empty is
        /// ignored, leaving the old reference in place.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            {
                // An empty Value means no workflow is configured, and the block then does nothing;
                // the returned Key is the property id later passed to Set.
                var crudWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "crudWorkflow");
                if (!string.IsNullOrEmpty(crudWorkflowProperty.Value))
                {
                    dynamic crudWorkflow = serializer.Deserialize<dynamic>(crudWorkflowProperty.Value);

                    // Guid.Parse throws if the stored Id is missing or not a GUID, aborting the
                    // whole method before the later blocks run.
                    Guid id = Guid.Parse(crudWorkflow["Id"]);
                    if (mappings.ContainsKey(id) && mappings[id].Id != Guid.Empty)
                    {
                        crudWorkflow["Id"] = mappings[id].Id;
                        crudWorkflow["Name"] = mappings[id].Name;
                        // Keeps the stored RootElementName when the mapping has none, instead of
                        // blanking it.
                        if (!string.IsNullOrEmpty(mappings[id].RootElementName)) crudWorkflow["RootElementName"] = mappings[id].RootElementName;
                        
                        var serializedObject = serializer.Serialize(crudWorkflow);
                        portletPropertyService.Set(crudWorkflowProperty.Key, serializedObject);
                    }
                }
            }

            {
                // Same steps as the crud block, applied to the double-click workflow property.
                var doubleClickWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "dblClickWorkflow");
                if (!string.IsNullOrEmpty(doubleClickWorkflowProperty.Value))
                {
                    dynamic doubleClickWorkflow = serializer.Deserialize<dynamic>(doubleClickWorkflowProperty.Value);

                    Guid id = Guid.Parse(doubleClickWorkflow["Id"]);
                    if (mappings.ContainsKey(id) && mappings[id].Id != Guid.Empty)
                    {
                        doubleClickWorkflow["Id"] = mappings[id].Id;
                        doubleClickWorkflow["Name"] = mappings[id].Name;
                        if (!string.IsNullOrEmpty(mappings[id].RootElementName)) doubleClickWorkflow["RootElementName"] = mappings[id].RootElementName;

                        var serializedObject = serializer.Serialize(doubleClickWorkflow);
                        portletPropertyService.Set(doubleClickWorkflowProperty.Key, serializedObject);
                    }
                }
            }

            // get all portlet properties
            var flowConfigurationsProperties = portalUnitOfWork.PortletRepository.GetById(portletId).Properties
                .Where(x => x.PropertyKey == "flowConfigurations");

            // for each property
            foreach (var portletProperty in flowConfigurationsProperties)
            {
                // get the configuration
                List<dynamic> configuration = serializer.Deserialize<List<dynamic>>(portletProperty.PropertyValue);

                // for each configuration
                foreach (var customAction in configuration)
                {
                    // if CustomFlow is a string - do not do anything
                    if (customAction["CustomFlow"] != null && !(customAction["CustomFlow"] is string))
                    {
                        // Edits this nested dictionary in place, so the change is carried into
                        // configuration and picked up when the list is serialized below.
                        Dictionary<string, dynamic> customFlow = customAction["CustomFlow"];

                        // Only the CustomFlow object is remapped; a CustomFlow stored as a plain
                        // string was skipped by the check above.
                        var id = Guid.Parse(customFlow["Id"]);
                        if (mappings.ContainsKey(id) && mappings[id].Id != Guid.Empty)
                        {
                            customFlow["Id"] = mappings[id].Id;
                            customFlow["Name"] = mappings[id].Name;
                        }
                    }
                }


                // The list is re-serialized and saved even when no mapping matched, so each
                // flowConfigurations property is always written back.
                var newValue = serializer.Serialize(configuration);
                portletPropertyService.Set(portletProperty.Id, newValue);
            }
        }

        /// <summary>
        /// Collects every workflow the portlet refers to, keyed by workflow Id, checking crud, then
        /// double-click, then custom flows. The first source wins on a shared Id: if crud and
        /// double-click both point at X, the entry for X is typed Crud. The Workflow values carry
        /// name, root element and type, but not the Id, which is the key.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            var associatedWorkflows = new Dictionary<Guid, Workflow>();
            {
                var crudWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "crudWorkflow");
                if (!string.IsNullOrEmpty(crudWorkflowProperty.Value))
                {
                    // Reuses the Workflow type only to read Id, Name and RootElementName from the
                    // stored JSON.
                    var crudConfiguration = JsonSerializer.DeserializeFromString<Workflow>(crudWorkflowProperty.Value);
                    if (!associatedWorkflows.ContainsKey(crudConfiguration.Id))
                    {
                        associatedWorkflows.Add(crudConfiguration.Id, new Workflow() { Name = crudConfiguration.Name, RootElementName = crudConfiguration.RootElementName, WorkflowType = WorkflowType.Crud });
                    }
                }
            }

            {
                var doubleClickWorkflowProperty = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "dblClickWorkflow");
                if (!string.IsNullOrEmpty(doubleClickWorkflowProperty.Value))
                {
                    var crudConfiguration = JsonSerializer.DeserializeFromString<Workflow>(doubleClickWorkflowProperty.Value);
                    if (!associatedWorkflows.ContainsKey(crudConfiguration.Id))
                    {
                        associatedWorkflows.Add(crudConfiguration.Id, new Workflow() { Name = crudConfiguration.Name, RootElementName = crudConfiguration.RootElementName, WorkflowType = WorkflowType.DoubleClick });
                    }
                }
            }

            var flowConfigurationsProperty = portalUnitOfWork.PortletRepository.GetById(id).Properties
                .Where(x => x.PropertyKey == "flowConfigurations");
            foreach (var flowConfigurationProperty in flowConfigurationsProperty)
            {
                // Unlike SetNewWorkflowIds, this pass uses the typed FlowConfiguration model
                // rather than dynamic dictionaries.
                var flowConfigurations = JsonSerializer.DeserializeFromString<List<FlowConfiguration>>(flowConfigurationProperty.PropertyValue);

                foreach (var flowConfiguration in flowConfigurations)
                {
                    // Flows without a CustomFlow are skipped, as are ids already gathered from
                    // crud, double-click or earlier flows.
                    if (flowConfiguration.CustomFlow != null && !associatedWorkflows.ContainsKey(flowConfiguration.CustomFlow.Id))
                    {
                        associatedWorkflows.Add(flowConfiguration.CustomFlow.Id, new Workflow() { Name = flowConfiguration.CustomFlow.Name, RootElementName = flowConfiguration.CustomFlow.RootElementName, WorkflowType = WorkflowType.Custom });
                    }
                }
            }

            return associatedWorkflows;
        }

        /// <summary>
        /// Returns the distinct non-empty Lov values of the mappers in first-seen order. Example:
        /// Lov values "A", "", "A", "B" give ["A", "B"].
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            var listOfValues = new List<string>();
            // Single throws when the portlet has no "mappers" property or more than one, unlike
            // GetTranslatableObjectsById, which tolerates a missing one.
            var mappersProperty = portalUnitOfWork.PortletRepository.GetById(id).Properties
                .Single(x => x.PropertyKey == "mappers")
                .PropertyValue;

            var mappers = JsonSerializer.DeserializeFromString<List<Mapper>>(mappersProperty);
            foreach (var element in mappers)
            {
                if (!string.IsNullOrEmpty(element.Lov) && !listOfValues.Exists(x => x == element.Lov))
                {
                    listOfValues.Add(element.Lov);
                }
            }

            return listOfValues;
        }

        /// <summary>
        /// Intentionally empty: the Table settings hold no portlet id references to remap.
        /// </summary>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// An empty string tells callers that this plugin has no default configuration object.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        /// <summary>
        /// Performs no validation for this plugin.
        /// </summary>
        public void ValidateModel(int id) { }
    }
}
