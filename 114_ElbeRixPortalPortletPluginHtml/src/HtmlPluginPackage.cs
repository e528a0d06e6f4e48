/*
 * Describes the Html portlet plugin to the portal. Install writes its Plugin row and two Command
 * rows through raw SQL. GetTranslatableObjectsById collects a portlet's body and header text for
 * translation. The remaining members return empty collections or an empty string, or do nothing,
 * so this plugin adds nothing to object, query, workflow, list-of-values or portlet-id remapping.
 */
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.Html
{
    public class HtmlPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        private readonly PortalUnitOfWork portalUnitOfWork;
        public HtmlPluginPackage(
            IExecuteRawSqlService executeRawSqlService,
            PortalUnitOfWork portalUnitOfWork)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }
        public string Code { get; } = "Html";

        public string Description { get; } = "Html";

        public IList<IError> Install()
        {
            // The Plugin row has to be inserted first, because both Command inserts find their
            // PluginId with a subquery on Code. If that row is missing, the subquery yields NULL.
            executeRawSqlService.Execute($"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('{Code}', '{Description}', 0, 0)", false);

            executeRawSqlService.Execute($"INSERT INTO [Command]([Code],[CommandType],[PluginId]) VALUES ('onRowSelected',0, (SELECT Id from Plugin where Code = '{Code}'))", false);
            executeRawSqlService.Execute($"INSERT INTO [Command]([Code],[CommandType],[PluginId]) VALUES ('onRefresh',0, (SELECT Id from Plugin where Code = '{Code}'))", false);
            // Install collects no errors and returns null rather than an empty list, so callers
            // must handle null.
            return null;
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var result = new Dictionary<string, string>();

            var portlet = portalUnitOfWork.PortletRepository.GetById(id);

            // Keys are prefixed with the portlet Code, so Code "news" gives "news-HtmlBody". A
            // null or empty Content adds no entry.
            if (!string.IsNullOrEmpty(portlet.Content))
            {
                result.Add($"{portlet.Code}-HtmlBody", portlet.Content);
            }

            // SingleOrDefault throws if the portlet has more than one htmlHeader property. With
            // none, no header entry is added, but an empty header value is still added.
            var htmlHeaderProperty = portlet.Properties.SingleOrDefault(x => x.PropertyKey == "htmlHeader");
            if (htmlHeaderProperty != null)
            {
                result.Add($"{portlet.Code}-HtmlHeader", htmlHeaderProperty.PropertyValue);
            }
            return result;
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            return new Dictionary<Guid, Workflow>();
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// An empty string stands for no configuration object.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
