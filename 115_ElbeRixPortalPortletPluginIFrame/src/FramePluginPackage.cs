/*
 * Registers a plugin with the code "Iframe" by inserting its Plugin row and two Command rows
 * through raw SQL, and answers every other package hook with an empty result or no action. The
 * constructor needs a SQL execution service, which Install then calls in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.IFrame
{
    public class FramePluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        private const string PluginCode = "Iframe";

        public FramePluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // Rejecting null here makes a missing service fail when the package is built rather
            // than later inside Install.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public string Code => PluginCode;

        public string Description { get; private set; }

        public IList<IError> Install()
        {
            // This insert must run first, because both Command inserts look up the plugin's Id by
            // Code 'Iframe'. Without this row their subqueries find no match.
            executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Iframe', 'Iframe', 0, 2)",
                false);
            // These rows register the onRowSelected and onRefresh commands, both with CommandType
            // 0, under the plugin inserted above.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'Iframe' ))"
                ,false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'Iframe' ))"
                , false);

            // Install returns null instead of an error list, so no error from Execute is collected
            // here.
            return null;
        }

        public IList<IError> Update()
        {
            return null;
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // The dictionary is empty for every id, so the package reports nothing to translate.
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

        public string GetEmptyConfigurationObject()
        {
            // An empty string stands for a configuration with no settings.
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
