/*
 * Lets the portal install the Filter plugin and process the JSON stored in a Filter portlet's
 * properties. Install seeds plugin, command and translation rows through raw SQL, writing each
 * parent row before the rows whose subqueries look it up by Code. GetTranslatableObjectsById and
 * GetAssociatedListOfValues read the "mappers" and "groupHeaders" properties with NServiceKit's
 * JsonSerializer. SetNewObjectIdsForPortletProperties reads and rewrites properties with the
 * injected JavaScriptSerializer and saves them through IPortletPropertyService. The remaining
 * interface members return empty values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using ElbeRix.Portal.PortletPlugin.Filter.Translations;
using NServiceKit.Text;
using ElbeRix.Portal.PortletPlugin.Models.Mappers;
using ElbeRix.Portal.PortletPlugin.Filter.Mappers;
using Mapper = ElbeRix.Portal.PortletPlugin.Filter.Mappers.Mapper;

namespace ElbeRix.Portal.PortletPlugin.Filter
{
	public class FilterPluginPackage : IPluginPackage
	{
		private readonly PortalUnitOfWork portalUnitOfWork;
		private readonly IExecuteRawSqlService executeRawSqlService;
		private readonly IPortletPropertyService portletPropertyService;
		private readonly JavaScriptSerializer serializer;
		/// <summary>
		/// Every dependency is required; a null argument throws ArgumentNullException naming that
		/// parameter.
		/// </summary>
		public FilterPluginPackage(PortalUnitOfWork portalUnitOfWork, IExecuteRawSqlService executeRawSqlService, IPortletPropertyService portletPropertyService, JavaScriptSerializer serializer)
		{
			this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
			this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
			this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
			this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
		}

		private const string PluginCode = "Filter";

		public string Code
		{
			get => PluginCode;
		}
		
		public string Description { get; private set; }

		public IList<IError> Install()
		{
			// The Plugin row goes first because both Command inserts resolve PluginId by selecting
			// the Plugin whose Code is 'Filter'; for the same reason, the Search_Button
			// Translation row comes before its three values.
			executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Filter', 'Filter', 0, 2)");
			executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 1, (select Id from [Plugin] where [Code] = 'Filter' ))");
			executeRawSqlService.Execute("INSERT INTO [Command]([Code],[CommandType],[PluginId]) VALUES ('onRowSelected',1, (SELECT Id from Plugin where Code = 'Filter'))");
			executeRawSqlService.Execute(@"INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Search_Button','Search')");
			executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search',(SELECT Id FROM [Translation] WHERE CODE = 'Search_Button'))");
			executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Szukaj',(SELECT Id FROM [Translation] WHERE CODE = 'Search_Button'))");
			executeRawSqlService.Execute(@"INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Sök',(SELECT Id FROM [Translation] WHERE CODE = 'Search_Button'))");
			// Returns null, not an empty list, once the statements have run.
			return null;
		}
		/// <summary>
		/// Builds translation keys from the portlet's JSON: a mapper yields "{Code}-DisplayName"
		/// and a group header yields "{Code}-GroupName", so a header with Code X and GroupName
		/// 'Totals' gives 'X-GroupName' mapped to 'Totals'. A missing property adds nothing, a
		/// property key present twice makes SingleOrDefault throw, and a repeated Code makes
		/// Dictionary.Add throw.
		/// </summary>
		public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
		{
			var toReturn = new Dictionary<string, string>();
			var portlet = portalUnitOfWork.PortletRepository.GetById(id);
			var mappers = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "mappers");

			if (mappers != null)
			{
				// The type is written out in full because the Mapper alias in this file points at
				// the Filter.Mappers type, which GetAssociatedListOfValues uses instead.
				var mapperListObject = JsonSerializer.DeserializeFromString<List<ElbeRix.Portal.PortletPlugin.Models.Mappers.Mapper>>(mappers.PropertyValue);

				foreach (var mapper in mapperListObject)
				{
					toReturn.Add($"{mapper.Code}-DisplayName", mapper.DisplayName);
				}
			}

			var groupHeaders = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "groupHeaders");

			if (groupHeaders != null)
			{
				var ghs = JsonSerializer.DeserializeFromString<List<GroupHeader>>(groupHeaders.PropertyValue);

				foreach (var gh in ghs)
				{
					toReturn.Add($"{gh.Code}-GroupName", gh.GroupName);
				}
			}

			return toReturn;
		}
		/// <summary>
		/// Gives every object in the flowConfigurations, mappers and groupHeaders lists a fresh
		/// GUID Code and saves each rewritten list back to its property. It returns old Code to new
		/// Code as strings; the same old Code appearing twice across these lists makes
		/// Dictionary.Add throw.
		/// </summary>
		public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
		{
			var toReturn = new Dictionary<string, string>();
			var portlet = portalUnitOfWork.PortletRepository.GetById(portletId);
			var portletProperty = portlet.Properties.Where((x => x.PropertyKey == "flowConfigurations" || x.PropertyKey == "mappers" || x.PropertyKey == "groupHeaders"));

			foreach (var property in portletProperty)
			{
				// JavaScriptSerializer turns each JSON object into a Dictionary<string, object>,
				// so Code is read and replaced by key through dynamic dispatch.
				var list = serializer.Deserialize<List<dynamic>>(property.PropertyValue);
				foreach (var obj in list)
				{
					// A Code that is not a string fails this dynamic conversion at run time.
					string oldId = obj["Code"];
					obj["Code"] = Guid.NewGuid();
					// Guid.ToString() gives the 36-character hyphenated form, which becomes the
					// value mapped from the old Code.
					toReturn.Add(oldId, obj["Code"].ToString());
				}
				var value = serializer.Serialize(list);

				// The whole list is reserialized, so every object in it is written back in
				// JavaScriptSerializer's format, not just its Code.
				portletPropertyService.Set(property.Id, value);
			}

			return toReturn;
		}
		/// <summary>
		/// Ignores the mappings and leaves the portlet's properties unchanged.
		/// </summary>
		public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
		{
			return;
		}
		public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
		{
			return;
		}
		/// <summary>
		/// Returns an empty dictionary rather than null.
		/// </summary>
		public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
		{
			return new Dictionary<Guid, Workflow>();
		}
		/// <summary>
		/// Collects distinct non-empty Lov names from the mappers property in first-seen order, so
		/// Lov values 'A', '', 'A', 'B' give ['A', 'B']. Single throws if the portlet has no
		/// mappers property or more than one, unlike the SingleOrDefault lookup in
		/// GetTranslatableObjectsById.
		/// </summary>
		public IReadOnlyList<string> GetAssociatedListOfValues(int id)
		{
			List<string> toReturnList = new List<string>();
			foreach (Mapper element in JsonSerializer.DeserializeFromString<List<Mapper>>(portalUnitOfWork.PortletRepository.GetById(id).Properties.Single(x => x.PropertyKey == "mappers").PropertyValue))
			{
				if (!string.IsNullOrEmpty(element.Lov))
				{
					if (!toReturnList.Exists(x => x == element.Lov))
					{
						toReturnList.Add(element.Lov);
					}
				}
			}
			return toReturnList;
		}
		public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
		{
			return;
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
