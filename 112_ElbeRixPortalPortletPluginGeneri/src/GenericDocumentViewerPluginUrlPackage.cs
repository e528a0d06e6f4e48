using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Misc;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer
{
    /// <summary>
    ///     The generic document viewer from URL plugin package.
    /// </summary>
    public class GenericDocumentViewerPluginUrlPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        /// <summary>
        /// Used only by Install, which writes the plugin row and its commands as raw SQL.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        ///     The plugin code.
        /// </summary>
        private const string PluginCode = "GenericDocumentViewerUrl";

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="GenericDocumentViewerPluginUrlPackage" /> class.
        /// </summary>
        /// <param name="executeRawSqlService">The execute raw SQL service.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public GenericDocumentViewerPluginUrlPackage(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        ///     The required code of the plugin.
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        ///     The required description of the plugin.
        /// </summary>
        public string Description { get; private set; }

       /// <summary>
        ///     Installs this instance.
        /// </summary>
        /// <returns>
        ///     IList&lt;IError&gt;.
        /// </returns>
        /// <inheritdocs />
        public IList<IError> Install()
        {
            // The Plugin row must be inserted before the Command rows. Each command finds its
            // PluginId by a subselect on this code, which has to equal PluginCode. If that row is
            // missing, the subselect yields NULL for PluginId.
            executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('GenericDocumentViewerUrl', 'GenericDocumentViewer from Url', 0, 0)",  false);

            // Registers the three commands the plugin reacts to: row selection, tree node
            // selection and refresh.
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'GenericDocumentViewerUrl' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'GenericDocumentViewerUrl' ))", false);
            executeRawSqlService.Execute("INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'GenericDocumentViewerUrl' ))", false);

            // Returns null rather than an empty list, so callers must treat null as no errors.
            return null;
        }

        /// <summary>
        ///     Gets translatable objects for the plugin by the plugin object identifier.
        /// </summary>
        /// <param name="id">The plugin object identifier.</param>
        /// <returns>
        ///     IReadOnlyDictionary&lt;string, string&gt;.
        /// </returns>
        /// <inheritdocs />
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // The plugin stores nothing translatable per object, so the result is always empty.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Always empty, because this plugin keeps no object ids in portlet properties that would
        /// need remapping after a copy.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        ///     Sets new queries ids after copying plugin object.
        /// </summary>
        /// <param name="portletId">The portlet identifier.</param>
        /// <param name="mappings">The mappings of new queries ids.</param>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        ///     Sets new workflows ids after copying plugin object.
        /// </summary>
        /// <param name="portletId">The portlet identifier.</param>
        /// <param name="mappings">The mappings of new workflows ids.</param>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <summary>
        ///     Gets a list of associated workflows by the plugin object identifier.
        /// </summary>
        /// <param name="id">The plugin object identifier.</param>
        /// <returns>
        ///     IReadOnlyDictionary&lt;Guid, Workflow&gt;.
        /// </returns>
        /// <inheritdocs />
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            // The plugin references no workflows, so this is always empty.
            return new Dictionary<Guid, Workflow>();
        }

        /// <summary>
        ///     Gets a list of associated list of values by the plugin object identifier.
        /// </summary>
        /// <param name="id">The plugin object identifier.</param>
        /// <returns>
        ///     IReadOnlyList&lt;string&gt;.
        /// </returns>
        /// <inheritdocs />
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            // Always empty, because no list of values is referenced by this plugin.
            return new List<string>();
        }

        /// <summary>
        ///     Sets new plugins ids after copying plugin object.
        /// </summary>
        /// <param name="portletId">The portlet identifier.</param>
        /// <param name="portletIdsDictionary">The mapping of new plugins ids.</param>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// No configuration object is defined for this plugin.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        /// <summary>
        ///     Validates the model by the plugin object identifier.
        /// </summary>
        /// <param name="id">The plugin object identifier.</param>
        /// <inheritdocs />
        public void ValidateModel(int id)
        { }
    }
}
