using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    /// <summary>
    /// this class is plugin package for plugin Document Viewer
    /// </summary>
    public class DocumentViewerPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Install repeats this as the literal 'DocumentViewer' in its SQL. Both the Plugin insert
        /// and the Command subselects depend on it, so change them together.
        /// </summary>
        private const string PluginCode = "DocumentViewer";

        /// <summary>
        ///  this function is the constructor of this class.
        /// </summary>
        /// <param name="executeRawSqlService"></param>
        public DocumentViewerPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // This fails at construction when the service is missing, before Install can run.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// this function normally readonly plugin code.
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        /// Property to get and set description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// this function request to registration a plugin name 'Document Viewer' in Admin Page.
        /// </summary>
        /// <returns>returns the IList of error</returns>
        public IList<IError> Install()
        {
            //Plugin of DocumentViewer.
            this.executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('DocumentViewer', 'Document Viewer', 0, 0)");

            //Command to update document.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('updateDocument', 0, (select Id from [Plugin] where [Code] = 'DocumentViewer' ))");

            //Command to Refresh the Content and reload from Cache.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'DocumentViewer' ))");
            // The Plugin row must exist before the Command inserts, because PluginId is looked up
            // by Code. 'updateDocument' and 'onRefresh' are also registered by the list package
            // with CommandType 1, and here with 0. Keep the code strings identical.
            return new List<IError>();
        }

        /// <summary>
        /// this function return with an empty IList
        /// </summary>
        /// <returns></returns>
        public IList<IError> Update()
        {
            // Nothing is changed on update, and no errors are reported.
            return new List<IError>();
        }

        /// <summary>
        /// this function return with an empty IReadOnlyDictionary.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // The result is an empty dictionary, never null.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// this function return with an empty implememntation.
        /// </summary>
        /// <param name="portletId"></param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            // The result is an empty dictionary: no object id mappings.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// this function return with no impletation
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="mappings"></param>
        public void SetNewQueryIdsForPortletProperties(int portletId,
            IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// this function return with no implementation
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="mappings"></param>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <summary>
        /// this function return with an empty implementation.
        /// </summary>
        /// <param name="id">portlet id</param>
        /// <returns></returns>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            // There are no associated workflows, so the result is an empty dictionary and never
            // null.
            return new Dictionary<Guid, Workflow>();
        }

        /// <summary>
        /// this function return with an empty implementation.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            // The result is an empty list, never null.
            return new List<string>();
        }

        /// <summary>
        /// this function returns with no implementation.
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="portletIdsDictionary"></param>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// this function return with empty string.
        /// </summary>
        /// <returns></returns>
        public string GetEmptyConfigurationObject()
        {
            // An empty string, not null, is returned as the configuration object.
            return string.Empty;
        }

        /// <summary>
        /// this function return with void.
        /// </summary>
        /// <param name="id"></param>
        public void ValidateModel(int id)
        {
        }
    }
}
