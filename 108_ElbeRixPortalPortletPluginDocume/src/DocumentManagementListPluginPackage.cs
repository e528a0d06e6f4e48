using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    /// <summary>
    /// this is a plugin package is for portlet plugin Document Management with list view.
    /// </summary>
    public class DocumentManagementListPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Install repeats this code as the literal 'DocManList' in its SQL, and the Command rows
        /// find their PluginId by it. Changing the code means changing every statement too, or
        /// those subselects return NULL.
        /// </summary>
        private const string PluginCode = "DocManList";

        /// <summary>
        /// Plugin Package Constructor
        /// </summary>
        /// <param name="executeRawSqlService"></param>
        public DocumentManagementListPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // Check for null here, so a missing service fails when the package is constructed and
            // not later, in the middle of Install.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// Readonly property for Plugin Code
        /// </summary>
        public string Code => PluginCode;

        /// <summary>
        /// Property for Description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// this function request to registration a plugin name 'Document List' in Admin Page.
        /// </summary>
        /// <returns>returns the List of error</returns>
        public IList<IError> Install()
        {
           
            //Plugin
           this.executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('DocManList', 'Document List', 0, 0)");


            //List command for Document Management List
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('updateDocumentManagementList', 0, (select Id from [Plugin] where [Code] = 'DocManList' ))");

            //Command for initialisation of Portlets in the Page are loaded.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('updateDocument', 1, (select Id from [Plugin] where [Code] = 'DocManList' ))");

            //Command for clear cache and reload.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'DocManList' ))");

            /*Insert translation to translation repository*/
            //Translation Key
            this.executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'View_Button','View')");
            // Every key here is looked up by Code in the TranslationValue subselects below. So the
            // Translation rows must be inserted first, and each code must match exactly.
            this.executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Document_Title_Text','Search in document title and metadata')");
            this.executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Document_Search_For_Text','Search for ...')");

            //Language:En
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','View',(SELECT Id FROM [Translation] WHERE CODE = 'View_Button'))");
            // If no Translation row has this Code, the subselect gives NULL for TranslationId. If
            // several rows match, the scalar subquery returns more than one row and the database
            // raises an error.
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search in document title and metadata',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Title_Text'))");
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search for ...',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Search_For_Text'))");

            //Language:Pl
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Podgląd',(SELECT Id FROM [Translation] WHERE CODE = 'View_Button'))");
            // Each language block covers the same three codes. A new key needs a value line in the
            // en, pl and sv blocks.
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Wyszukuj w tytule dokumentu i metadanych',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Title_Text'))");
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Szukaj ...',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Search_For_Text'))");

            //Language:Sv
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Visa',(SELECT Id FROM [Translation] WHERE CODE = 'View_Button'))");
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Sök i dokumenttitel och metadata',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Title_Text'))");
            this.executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Sök efter...',(SELECT Id FROM [Translation] WHERE CODE = 'Document_Search_For_Text'))");
            // This method never adds an error itself, so it always returns an empty list. Whatever
            // a failing Execute does is what the caller sees.
            return new List<IError>();
        }

        /// <summary>
        /// this function return with an empty dictionary.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            // This returns a new empty dictionary, never null, so callers can enumerate the result
            // without checking for null.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// this function return with an empty dictionary.
        /// </summary>
        /// <param name="portletId"></param>
        /// <returns></returns>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            // This is empty on every call: this package maps no object ids for portlet properties.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// this function does set Query ids for portlet. here we skip it.
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="mappings"></param>
        public void SetNewQueryIdsForPortletProperties(int portletId,
            IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// this function does set workflow ids for portlet. here we skip it.
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="mappings"></param>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <summary>
        ///  this function return with an empty dictionary of workflow.
        /// </summary>
        /// <param name="id">portlet id</param>
        /// <returns></returns>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            // There are no workflows to export or remap, so this is an empty dictionary and never
            // null.
            return new Dictionary<Guid, Workflow>();
        }

        /// <summary>
        /// this function return with an empty list for List Of Values.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            // The result is an empty list, never null.
            return new List<string>();
        }

        /// <summary>
        /// this function does set portlet ids for portlet. here we skip it.
        /// </summary>
        /// <param name="portletId"></param>
        /// <param name="portletIdsDictionary"></param>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// this function return with an empty ConfigurationObject for this Plugin.
        /// </summary>
        /// <returns></returns>
        public string GetEmptyConfigurationObject()
        {
            // An empty string, not null, is returned as this plugin's configuration object.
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
