/*
 * Registers the plugin with the portal by inserting one row into a Plugin table through an
 * injected raw SQL service when Install runs. Apart from Install, the members return empty
 * collections, an empty string or null, or do nothing, so callers that walk these results find
 * nothing to process. The SQL service, held from construction, is the only shared state.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.FlowClient
{
    public class FlowClientPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        private const string PluginCode = "FlowClient";

        public FlowClientPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // Rejecting null here means Install can never reach a missing service, because
            // construction throws ArgumentNullException first.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <inheritdoc/>
        public string Code => PluginCode;

        /// <inheritdoc/>
        public string Description { get; private set; }

        /// <inheritdoc/>
        public IList<IError> Install()
        {
            // The inserted Code value matches PluginCode, so the stored row and the Code property
            // name the same plugin, with State and Type both written as 0.
            executeRawSqlService.Execute("INSERT INTO [Plugin] ([Code], [Description], [State], [Type]) VALUES ('FlowClient', 'Flow Client', 0, 0)", false);

            // Install and Update both return null rather than a list, so callers must handle a
            // null result.
            return null;
        }

        /// <inheritdoc/>
        public IList<IError> Update()
        {
            return null;
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // Each call builds a new empty dictionary, so no entries are returned for any id.
            return new Dictionary<string, string>();
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        /// <inheritdoc/>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <inheritdoc/>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            return new Dictionary<Guid, Workflow>();
        }

        /// <inheritdoc/>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <inheritdoc/>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <inheritdoc/>
        public string GetEmptyConfigurationObject()
        {
            // With an empty string, callers get no configuration template content for this plugin.
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
