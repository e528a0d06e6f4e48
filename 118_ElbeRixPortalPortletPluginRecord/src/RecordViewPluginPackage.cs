/*
 * Implements the plugin contract for the RecordView portlet: it seeds the plugin's database rows
 * and reads and rewrites the JSON-valued properties stored on a portlet. Install writes the
 * plugin, its commands and its three translated labels through raw SQL. The other methods load a
 * portlet by id through the unit of work and parse its "mappers", "flowConfigurations",
 * "groupHeaders" and "SaveWorkFlow" properties. They either collect values from them (translatable
 * labels, workflows, lists of values) or replace ids inside them using mapping tables supplied by
 * the caller, then write each rewritten property back through the property service.
 */
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using ElbeRix.Portal.PortletPlugin.Models.Mappers;
using ElbeRix.Portal.PortletPlugin.RecordView.Translations;
using Mapper = ElbeRix.Portal.PortletPlugin.Models.Mappers.Mapper;
using FlowConfiguration = ElbeRix.Portal.PortletPlugin.Models.Mappers.FlowConfiguration;
using WorkflowType = ElbeRix.Portal.Interfaces.WorkflowType;
using NServiceKit.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.RecordView
{
    public class RecordViewPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        /// <summary>
        /// Used only for reading portlets and their properties; every write in this class goes
        /// through portletPropertyService instead.
        /// </summary>
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortletPropertyService portletPropertyService;
        /// <summary>
        /// Used where the JSON must be edited as loose dictionaries and serialized back, so that
        /// keys the typed models do not declare are kept in the stored value.
        /// </summary>
        private readonly JavaScriptSerializer serializer;

        public string Code => PluginCode;

        public string Description { get; private set; }

        /// <summary>
        /// The SQL in Install hard-codes the same 'RecordView' code, so both must change together.
        /// </summary>
        private const string PluginCode = "RecordView";

        /// <summary>
        /// Each dependency is required, and a null argument throws ArgumentNullException at
        /// construction.
        /// </summary>
        public RecordViewPluginPackage(PortalUnitOfWork portalUnitOfWork, IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService, JavaScriptSerializer serializer)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public IList<IError> Install()
        {
            // The plugin row must be inserted first, because each Command insert below finds its
            // PluginId with a subquery on [Code] = 'RecordView'; run in another order, that
            // subquery finds no row.
            executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('RecordView', 'Record view', 0, 0)", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'RecordView' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select  Id from [Plugin] where [Code] = 'RecordView' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select  Id from [Plugin] where [Code] = 'RecordView' ))", false);
            executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select  Id from [Plugin] where [Code] = 'RecordView' ))", false);

            // Translation rows come before the TranslationValue rows because those look up
            // TranslationId by Code, giving three labels, each with en, pl and sv values.
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Edit_Button','Edit')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Save_Button','Save')", false);
            executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Workflows','Workflows')", false);


            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Edit',(SELECT Id FROM [Translation] WHERE CODE = 'Edit_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Save',(SELECT Id FROM [Translation] WHERE CODE = 'Save_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Workflows',(SELECT Id FROM [Translation] WHERE CODE = 'Workflows'))", false);


            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Edytuj',(SELECT Id FROM [Translation] WHERE CODE = 'Edit_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Zapisz',(SELECT Id FROM [Translation] WHERE CODE = 'Save_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Workflows',(SELECT Id FROM [Translation] WHERE CODE = 'Workflows'))", false);


            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Editera',(SELECT Id FROM [Translation] WHERE CODE = 'Edit_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Spara',(SELECT Id FROM [Translation] WHERE CODE = 'Save_Button'))", false);
            executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Flöden',(SELECT Id FROM [Translation] WHERE CODE = 'Workflows'))", false);

            // Returns null rather than an empty list when nothing is reported.
            return null;
        }

        /// <summary>
        /// Builds label keys as "{Code}-DisplayName" for mappers and flow configurations and
        /// "{Code}-GroupName" for group headers; for example, a mapper with Code "m1" and
        /// DisplayName "Amount" yields "m1-DisplayName" → "Amount".
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var result = new Dictionary<string, string>();

            Portlet portlet = portalUnitOfWork.PortletRepository.GetById(id);
            // SingleOrDefault throws if the portlet holds the same property key twice; a missing
            // property just skips that section.
            var mappersProp = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "mappers");
            if(mappersProp != null)
            {
                var mappers = JsonSerializer.DeserializeFromString<List<Mapper>>(mappersProp.PropertyValue);
                foreach (var list in mappers)
                {
                    // Dictionary.Add throws on a repeated key, so two entries sharing a Code
                    // across mappers and flow configurations make the whole call fail.
                    result.Add($"{list.Code}-{"DisplayName"}", list.DisplayName);
                }
            }


            var flowsProp = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "flowConfigurations");
            if (flowsProp != null)
            {
                var flows = JsonSerializer.DeserializeFromString<List<FlowConfiguration>>(flowsProp.PropertyValue);
                foreach (var list in flows)
                {
                    result.Add($"{list.Code}-{"DisplayName"}", list.DisplayName);
                }
            }

            var groupHeadersProp = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "groupHeaders");
            if(groupHeadersProp != null)
            {
                var groupHeaders = JsonSerializer.DeserializeFromString<List<GroupHeader>>(groupHeadersProp.PropertyValue);
                foreach (var list in groupHeaders)
                {
                    result.Add($"{list.Code}-{"GroupName"}", list.GroupName);
                }
            }


            return result;
        }

        /// <summary>
        /// Gives every entry in the three list properties a fresh Guid as its Code and returns old
        /// code → new code, so callers can rekey anything that referenced the old codes.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            var portlet = portalUnitOfWork.PortletRepository.GetById(portletId);
            var result = new Dictionary<string, string>();

            foreach (var prop in portlet.Properties.Where(x => x.PropertyKey == "flowConfigurations" || x.PropertyKey == "mappers" || x.PropertyKey == "groupHeaders"))
            {
                // JavaScriptSerializer turns each JSON object into a Dictionary<string, object>,
                // which is why the entries can be indexed by "Code" and modified in place.
                var parsedValue = serializer.Deserialize<List<dynamic>>(prop.PropertyValue);
                foreach (var configuaration in parsedValue)
                {
                    // The old code is read before it is overwritten; assigning to string fails at
                    // runtime if the stored Code is not a string.
                    string code = configuaration["Code"];
                    configuaration["Code"] = Guid.NewGuid();
                    // A code repeated anywhere across the three properties makes Add throw after
                    // earlier properties have already been saved.
                    result.Add(code, configuaration["Code"].ToString());
                }
                var serializedValue = serializer.Serialize(parsedValue);
                // Each property is saved as soon as it is rewritten, so the property and the
                // returned map stay consistent per property.
                portletPropertyService.Set(prop.Id, serializedValue);
            }

            return result;
        }
     
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
          
        }

        /// <summary>
        /// Rewrites workflow references in two places, the SaveWorkFlow property and each flow
        /// configuration's CustomFlow, using mappings keyed by the old workflow Id.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            // The result carries the property's id in Key and its JSON in Value; Key is what Set
            // needs below.
            var saveWDKey = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "SaveWorkFlow");
            if (!string.IsNullOrEmpty(saveWDKey.Value))
            {
                var value = serializer.Deserialize<dynamic>(saveWDKey.Value);
                // Guid.Parse throws if the stored Id is missing or not a Guid.
                Guid id = Guid.Parse(value["Id"]);
                // An entry whose target Id is Guid.Empty is treated as unmapped and leaves the
                // stored reference unchanged.
                if (mappings.ContainsKey(id) && mappings[id].Id != Guid.Empty)
                {
                    value["Id"] = mappings[id].Id;
                    value["Name"] = mappings[id].Name;

                    // RootElementName is overwritten only when the mapping supplies one, so an
                    // empty mapped value keeps the old root element.
                    if(!string.IsNullOrEmpty(mappings[id].RootElementName))
                    {
                        value["RootElementName"] = mappings[id].RootElementName;
                    }

                    var serializedValue = serializer.Serialize(value);
                    portletPropertyService.Set(saveWDKey.Key, serializedValue);
                }
            }

            var portlet = portalUnitOfWork
                .PortletRepository
                .GetById(portletId);

            foreach (var prop in portlet.Properties.Where(x => x.PropertyKey == "flowConfigurations"))
            {
                var parsedValue = serializer.Deserialize<List<dynamic>>(prop.PropertyValue);
                foreach (dynamic configuaration in parsedValue)
                {
                    // Entries without a CustomFlow object are skipped, including ones where it is
                    // stored as a plain string, because only a dictionary can be edited below.
                    if (!configuaration.ContainsKey("CustomFlow") || configuaration["CustomFlow"] == null || configuaration["CustomFlow"] is string) continue;

                    var customFlow = (Dictionary<string, object>)configuaration["CustomFlow"];
                    var key = Guid.Parse(customFlow["Id"].ToString());
                    if (mappings.ContainsKey(key) && mappings[key].Id != Guid.Empty)
                    {
                        customFlow["Id"] = mappings[key].Id;
                        customFlow["Name"] = mappings[key].Name;
                    }
                }

                // Each flowConfigurations property is written back even when no entry in it was
                // changed.
                var serializedValue = serializer.Serialize(parsedValue);
                portletPropertyService.Set(prop.Id, serializedValue);
            }
        }

        /// <summary>
        /// Collects the workflows a portlet refers to, keyed by workflow Id: the SaveWorkFlow one
        /// is marked Crud and each CustomFlow is marked Custom.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            var result = new Dictionary<Guid, Workflow>();

            var saveWDKey = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "SaveWorkFlow");
            if (!string.IsNullOrEmpty(saveWDKey.Value))
            {
                var value = JsonSerializer.DeserializeFromString<Workflow>(saveWDKey.Value);
                // An empty Id means no save workflow is set, so nothing is added for it.
                if (!result.ContainsKey(value.Id) && value.Id != Guid.Empty)
                {
                    // The Id is kept only as the dictionary key; the Workflow value carries name,
                    // root element and type.
                    result.Add(value.Id, new Workflow
                    {
                        Name = value.Name,
                        RootElementName = value.RootElementName,
                        WorkflowType = WorkflowType.Crud
                    });
                }
            }


            var portlet = portalUnitOfWork
                    .PortletRepository
                    .GetById(id);

            foreach (var prop in portlet.Properties.Where(x => x.PropertyKey == "flowConfigurations"))
            {
                var parsedValue = JsonSerializer.DeserializeFromString<List<FlowConfiguration>>(prop.PropertyValue);
                foreach (var configuaration in parsedValue)
                {
                    if (configuaration.CustomFlow != null)
                    {
                        // The first entry for an Id wins: since SaveWorkFlow is read first, a
                        // custom flow with the same Id does not replace its Crud entry, and
                        // repeated custom flows are added once.
                        if (!result.ContainsKey(configuaration.CustomFlow.Id))
                        {
                            result.Add(configuaration.CustomFlow.Id, new Workflow
                            {
                                Name = configuaration.CustomFlow.Name,
                                RootElementName = configuaration.CustomFlow.RootElementName,
                                WorkflowType = WorkflowType.Custom
                            });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the distinct non-empty Lov values of the mappers, in order of first appearance;
        /// for Lov values "A", "", "B", "A" the result is ["A", "B"].
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            var result = new List<string>();
            var portlet = portalUnitOfWork.PortletRepository.GetById(id);
            // Single throws when the portlet has no "mappers" property or has more than one,
            // unlike GetTranslatableObjectsById, which tolerates a missing one.
            var mappersProp = portlet.Properties.Single(x => x.PropertyKey == "mappers");
            var mappers = JsonSerializer.DeserializeFromString<List<Mappers.Mapper>>(mappersProp.PropertyValue);
            foreach (var item in mappers)
            {
                    if (!string.IsNullOrEmpty(item.Lov) && !result.Exists(x => x == item.Lov))
                    {
                        result.Add(item.Lov);
                    }
            }

            return result;
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
          
        }

        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id)
        {

        }
    }
}
