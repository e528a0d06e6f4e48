/*
 * Registers a process-overview portlet plugin in the database and, during portlet import/export,
 * reads and rewrites the portlet's JSON-stored properties. The "lanes" property holds a JSON array
 * of lane objects, "cardDefinition" holds one card object, and "workFlowDoubleClick" holds one
 * workflow reference. The remapping methods deserialize these strings into dictionaries, replace
 * codes, query ids or workflow ids, serialize them back and store them through the portlet
 * property service. GetTranslatableObjectsById builds keys from the same codes that
 * SetNewObjectIdsForPortletProperties returns in its old-to-new map.
 */
using Autofac;
using Autofac.Core;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using WorkflowType = ElbeRix.Portal.Interfaces.WorkflowType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview
{
	public class ProcessOverviewPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
	{
		private readonly IPortletPropertyService portletPropertyService;
		private readonly IExecuteRawSqlService executeRawSqlService;
		private readonly JavaScriptSerializer serializer;
		private readonly PortalUnitOfWork portalUnitOfWork;

		/// <summary>
		/// Every dependency is required, and a null argument throws ArgumentNullException here
		/// rather than on first use.
		/// </summary>
		public ProcessOverviewPluginPackage(IPortletPropertyService portletPropertyService, IExecuteRawSqlService executeRawSqlService, JavaScriptSerializer serializer, PortalUnitOfWork portalUnitOfWork)
		{
			this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
			this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
			this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
			this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
		}

		public string Code => "ProcessOverview";

		public string Description => "ProcessOverview";

		/// <summary>
		/// The Plugin row must be inserted first, because each Command insert finds its PluginId
		/// with a subquery on Code 'ProcessOverview'. onRowSelected is inserted twice, with
		/// CommandType 1 and with CommandType 0. Returns null rather than an error list.
		/// </summary>
		public IList<IError> Install()
		{
			executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('ProcessOverview', 'Process Overview', 0, 0)", false);

			executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'ProcessOverview' ))", false);
			executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'ProcessOverview' ))", false);
			executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected',0, (SELECT Id from Plugin where Code = 'ProcessOverview'))", false);
			return null;
		}

		/// <summary>
		/// Builds translation keys mapped to their current text. A lane with Code "a1" and Title
		/// "Open" yields "a1-LaneTitle" → "Open". Dictionary.Add throws ArgumentException if two
		/// lanes share a code.
		/// </summary>
		public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int portletId)
		{
			Dictionary<string, string> model = new Dictionary<string, string>();

			var result = portletPropertyService.GetByPropertyNameAndId("ProcessOverview", "lanes", portletId);
			if(result != null)
			{
				var lanes = new NServiceKit.Text.JsonSerializer<List<Translations.Lane>>().DeserializeFromString(result);
				foreach (var lane in lanes)
				{
					model.Add($"{lane.Code}-LaneTitle", lane.Title);
				}
			}

			// The card definition is read without a null check, unlike lanes.
			var otherData = portletPropertyService.GetByPropertyNameAndId("ProcessOverview", "cardDefinition", portletId);
			var portletProperty = serializer.Deserialize<dynamic>(otherData);


			// Card keys take the form "{Code}-{row}-{field}". Card Code "c7" gives
			// "c7-dataRowHeader-displayName". A missing value becomes "", and a missing Code
			// formats as "-dataRowHeader-displayName".
			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowHeader", "displayName"), GetValueOrNull(portletProperty, "dataRowHeader", "displayName") ?? "");

			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowHeader", "data"), GetValueOrNull(portletProperty, "dataRowHeader", "data") ?? "");


			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowOne", "displayName"), GetValueOrNull(portletProperty, "dataRowOne", "displayName") ?? "");

			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowOne", "data"), GetValueOrNull(portletProperty, "dataRowOne", "data") ?? "");



			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowTwo", "displayName"), GetValueOrNull(portletProperty, "dataRowTwo", "displayName") ?? "");

			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowTwo", "data"), GetValueOrNull(portletProperty, "dataRowTwo", "data") ?? "");



			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowThree", "displayName"), GetValueOrNull(portletProperty, "dataRowThree", "displayName") ?? "");

			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowThree", "data"), GetValueOrNull(portletProperty, "dataRowThree", "data") ?? "");



			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowFour", "displayName"), GetValueOrNull(portletProperty, "dataRowFour", "displayName") ?? "");

			model.Add(string.Format("{0}-{1}-{2}", GetValueOrNull(portletProperty, "Code"), "dataRowFour", "data"), GetValueOrNull(portletProperty, "dataRowFour", "data") ?? "");



			// tooltip and bottomRightValueDef are top-level fields, so their keys have only two
			// parts, such as "c7-tooltip".
			model.Add(string.Format("{0}-{1}", GetValueOrNull(portletProperty, "Code"), "tooltip"), GetValueOrNull(portletProperty, "tooltip") ?? "");

			model.Add(string.Format("{0}-{1}", GetValueOrNull(portletProperty, "Code"), "bottomRightValueDef"), GetValueOrNull(portletProperty, "bottomRightValueDef") ?? "");

			return model;
		}

		/// <summary>
		/// Gives every lane and the card a fresh GUID code, saves the rewritten JSON, and returns
		/// old code → new code as strings. Duplicate old codes make Add throw.
		/// </summary>
		public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
		{
			var portalPropertyMappings = new Dictionary<string, string>();

			// Every "lanes" property on the portlet is processed, not just the first.
			var lanesPortletProperty = portalUnitOfWork.PortletRepository.GetById(portletId)
							.Properties
							.Where(x => x.PropertyKey == "lanes");

			foreach (var portletProperty in lanesPortletProperty)
			{
				var config = serializer.Deserialize<List<dynamic>>(portletProperty.PropertyValue);
				foreach (var obj in config)
				{
					string objectCode = obj["Code"];
					// The GUID is stored as an object, and its ToString gives the hyphenated form
					// recorded in the mapping.
					obj["Code"] = Guid.NewGuid();
					portalPropertyMappings.Add(objectCode, obj["Code"].ToString());
				}

				string updatedPropertyValue = serializer.Serialize(config);
				portletPropertyService.Set(portletProperty.Id, updatedPropertyValue);
			}


			// The portlet is loaded again. Only the first cardDefinition property is rewritten.
			var otherPortletProperty = portalUnitOfWork.PortletRepository.GetById(portletId)
							.Properties
							.FirstOrDefault(x => x.PropertyKey == "cardDefinition");

			if(otherPortletProperty != null)
			{
				var dynamicObject = serializer.Deserialize<dynamic>(otherPortletProperty.PropertyValue);
				string previousCode = dynamicObject["Code"];
				dynamicObject["Code"] = Guid.NewGuid();
				
				portalPropertyMappings.Add(previousCode, dynamicObject["Code"].ToString());
				
				var updatedPropertyValueOther = serializer.Serialize(dynamicObject);
				portletPropertyService.Set(otherPortletProperty.Id, updatedPropertyValueOther);
			}

			return portalPropertyMappings;
		}

		/// <summary>
		/// Replaces each lane's QueryId with its mapped GUID. A QueryId that cannot be parsed
		/// throws FormatException, and one absent from mappings throws KeyNotFoundException, before
		/// that property is saved.
		/// </summary>
		public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
		{
			var portletProperties = portalUnitOfWork.PortletRepository.GetById(portletId)
				.Properties
				.Where(x => x.PropertyKey == "lanes");

			foreach (var portletProperty in portletProperties)
			{
				var config = serializer.Deserialize<List<dynamic>>(portletProperty.PropertyValue);

				foreach(var row in config)
				{
					Guid queryId = Guid.Parse(row["QueryId"]);
					row["QueryId"] = mappings[queryId];
				}

				var updatedPropertyValue = serializer.Serialize(config);
				portletPropertyService.Set(portletProperty.Id, updatedPropertyValue);
			}
		}

		/// <summary>
		/// Walks nested dictionaries along path and returns the leaf, or null if a key is missing
		/// or an intermediate value is not a dictionary. For ("dataRowOne","displayName"):
		/// "dataRowOne" is found, arrayIndex becomes 1, 2 &gt; 1 so it descends; "displayName" is
		/// found, arrayIndex becomes 2, and the value is returned. jsonObject must be a
		/// Dictionary&lt;string, dynamic&gt;, or keyValues is null and ContainsKey throws.
		/// </summary>
		private object GetValueOrNull(dynamic jsonObject, params string[] path)
		{
			Dictionary<string, dynamic> keyValues = jsonObject as Dictionary<string, dynamic>;
			int arrayIndex = 0;

			foreach (var element in path)
			{
				if(arrayIndex > path.Length)
				{
					return null;
				}

				if (keyValues.ContainsKey(element))
				{
					arrayIndex++;
					if(path.Length > arrayIndex)
					{
						if (keyValues[element] is Dictionary<string, dynamic>)
						{
							keyValues = keyValues[element] as Dictionary<string, dynamic>;
						}
						else
						{
							return null;
						}
					}
					else
					{
						return keyValues[element];
					}
				}
				else
				{
					return null;
				}
			}
			return null;
		}




		/// <summary>
		/// Rewrites the double-click workflow reference using mappings keyed by the old workflow
		/// id. Nothing changes unless the old id is mapped to a non-empty id.
		/// </summary>
		public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
		{
			var result = portletPropertyService.GetValueByPortletIdAndPropertyName(portletId, "workFlowDoubleClick");

			// result.Key is the property id passed to Set below, and result.Value is the stored
			// JSON.
			if (!string.IsNullOrEmpty(result.Value))
			{
				dynamic config = this.serializer.Deserialize<dynamic>(result.Value);

				// The stored Id must parse as a GUID, or FormatException is thrown.
				Guid workflowId = Guid.Parse(config["Id"]);

				if (mappings.ContainsKey(workflowId) && mappings[workflowId].Id != Guid.Empty)
				{
					config["Id"] = mappings[workflowId].Id;
					config["Name"] = mappings[workflowId].Name;

					// An empty mapped RootElementName keeps the stored one instead of clearing it.
					if(!string.IsNullOrEmpty(mappings[workflowId].RootElementName))
					{
						config["RootElementName"] = mappings[workflowId].RootElementName;
					}

					var updatedPropertyValue = this.serializer.Serialize(config);
					this.portletPropertyService.Set(result.Key, updatedPropertyValue);
				}
			}
		}

		/// <summary>
		/// Returns at most one workflow, keyed by the stored double-click workflow id and tagged as
		/// WorkflowType.DoubleClick. An empty or missing property yields an empty dictionary.
		/// </summary>
		public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
		{
			Dictionary<Guid, Workflow> model = new Dictionary<Guid, Workflow>();

			var result = portletPropertyService.GetValueByPortletIdAndPropertyName(id, "workFlowDoubleClick");
			if (!string.IsNullOrEmpty(result.Value))
			{
				var resultAsObj = NServiceKit.Text.JsonSerializer.DeserializeFromString<Workflow>(result.Value);
				if (!model.ContainsKey(resultAsObj.Id))
				{
					model.Add(resultAsObj.Id, new Workflow() { Name = resultAsObj.Name, RootElementName = resultAsObj.RootElementName, WorkflowType = WorkflowType.DoubleClick });
				}
			}
			return model;
		}

		/// <summary>
		/// This plugin reports no list-of-values references.
		/// </summary>
		public IReadOnlyList<string> GetAssociatedListOfValues(int id)
		{
			return new List<string>();
		}

		/// <summary>
		/// Portlet id references are not remapped for this plugin.
		/// </summary>
		public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
		{

		}

		/// <summary>
		/// An empty string is returned as the default configuration.
		/// </summary>
		public string GetEmptyConfigurationObject()
		{
			return String.Empty;
		}

		/// <summary>
		/// No validation is performed for this plugin.
		/// </summary>
		public void ValidateModel(int id)
		{

		}
	}
}
