/*
 * Describes the FlowMenu plugin to the portal: its code, a one-time install row, and empty answers
 * to the translation, workflow, portlet-id and configuration hooks. The raw SQL service from the
 * constructor is used only by Install.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.FlowMenu
{
    public class FlowMenuPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Same text as the Code column that Install writes, so the inserted row matches what Code
        /// reports.
        /// </summary>
        private const string PluginCode = "FlowMenu";

        public FlowMenuPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));

        }

        public string Code => PluginCode;

        public string Description { get; private set; }



        /// <summary>
        /// Inserts the plugin row with State 0 and Type 0 and returns null instead of an error
        /// list; each call runs the insert again with the same code.
        /// </summary>
        public IList<IError> Install()
        {
            this.executeRawSqlService.Execute(
                "INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('FlowMenu', 'Flow Menu', 0, 0)", false);
            return null;
        }


        /// <summary>
        /// This and the other lookups return new empty collections, so callers find nothing to
        /// translate, remap or link for any id.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }


        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {

        }
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        { }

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

        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }

}
