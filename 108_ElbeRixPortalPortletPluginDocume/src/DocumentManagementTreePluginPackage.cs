using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    /// <summary>
    /// this is the plugin package for tree view.
    /// </summary>
    public class DocumentManagementTreePluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Install uses the literal 'DocManTree' in its SQL and does not use this constant. A
        /// change here must be made in both statements.
        /// </summary>
        private const string PluginCode = "DocManTree";

        /// <summary>
        /// Initilize dependency injection.
        /// </summary>
        /// <param name="executeRawSqlService">execute query</param>
        public DocumentManagementTreePluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // This fails at construction when the service is missing, before Install can run.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// this function read only plugin code.
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        /// this function get description for document management.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// this function request to registration a plugin name 'Document Tree' in Admin Page.
        /// </summary>
        /// <returns>returns the List of error</returns>
        public IList<IError> Install()
        {
            // create plugin in database.
            this.executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('DocManTree', 'Document Tree', 0, 0)");


            //List command for Document Management Tree
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('updateDocumentManagementList', 1, (select Id from [Plugin] where [Code] = 'DocManTree' ))");

            // The Plugin row is inserted first because the Command's PluginId is found by Code.
            // This package registers 'updateDocumentManagementList' with CommandType 1, and the
            // list package registers the same code with 0. Keep the code strings identical.
            return new List<IError>();
        }

        /// <summary>
        /// this function called when plugin should update itselft.
        /// </summary>
        /// <returns>should return list of error if any.</returns>
        public IList<IError> Update()
        {
            // Nothing is changed on update, and no errors are reported.
            return new List<IError>();
        }

        /// <summary>
        /// this function returns an empty dictionary.
        /// </summary>
        /// <param name="id">generated id</param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // The result is an empty dictionary, never null.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// this function returns an empty dictionary.
        /// </summary>
        /// <param name="portletId">Protlet id</param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            // The result is an empty dictionary, so callers receive no object id mappings from
            // this package.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// These function does not set queries in the protlet.
        /// </summary>
        /// <param name="portletId">Protlet id</param>
        /// <param name="mappings">mapping GUID</param>
        public void SetNewQueryIdsForPortletProperties(int portletId,
            IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// These function does not set workflows in the protlet.
        /// </summary>
        /// <param name="portletId">Portlet id</param>
        /// <param name="mappings">workflow mapping</param>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <summary>
        /// this function returns an empty dictionary of associated workflows.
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
        /// this function returns an empty list of associated values.
        /// </summary>
        /// <param name="id">unique value to set the LOVs.</param>
        /// <returns></returns>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            // The result is an empty list, never null.
            return new List<string>();
        }

        /// <summary>
        /// this function does not set portlet ids.
        /// </summary>
        /// <param name="portletId">portlet id</param>
        /// <param name="portletIdsDictionary"></param>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// this function get empty configuration object.
        /// </summary>
        /// <returns></returns>
        public string GetEmptyConfigurationObject()
        {
            // An empty string, not null, is returned as the configuration object.
            return string.Empty;
        }

        /// <summary>
        /// this function does no validation on the model.
        /// </summary>
        /// <param name="id"></param>
        public void ValidateModel(int id)
        {
        }
    }
}
