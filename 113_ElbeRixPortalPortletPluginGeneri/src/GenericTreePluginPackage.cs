/*
 * Installs the plugin by writing its Plugin row and two command rows through raw SQL. Every other
 * package member returns an empty result or does nothing. The Install statements must run in their
 * written order, because the command inserts look up the plugin's Id by its code.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree
{
    using System;
    using System.Collections.Generic;
    using Interfaces;

    public class GenericTreePluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Stored as the Plugin row's code, and used by the command inserts to find that row's Id.
        /// </summary>
        private const string PluginCode = "GenericTree";

        public GenericTreePluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public string Code => PluginCode;

        public string Description { get; private set; }

        public IList<IError> Install()
        {
            // Must run first, since both command inserts below read this row's Id back by its
            // code.
            executeRawSqlService.Execute($@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('{PluginCode}', 'Generic Tree', 0, 0)", false);
            // Both commands are written with CommandType 1. If no Plugin row has this code, the
            // subquery yields NULL for PluginId.
            executeRawSqlService.Execute($@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 1, (select Id from [Plugin] where [Code] = '{PluginCode}' ))", false);
            executeRawSqlService.Execute($@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = '{PluginCode}' ))", false);

            return null;
        }
        public IList<IError> Update()
        {
            // Update has no steps and returns an empty error list.
            return new List<IError>();
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string> {};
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
            // An empty string serves as the plugin's empty configuration object.
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
