/*
 * Installs the NewsViewer plugin. Install inserts a Plugin row, then the same four button
 * translation codes and their en, pl and sv values that the migration adds, and returns an empty
 * error list. All the other interface members do nothing. The getters return new empty collections
 * or an empty string, and the setters and ValidateModel have empty bodies. Code returns a
 * constant. Description has a private setter that nothing in this class assigns, so it stays null.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer {
    public class NewsViewerPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        /// <summary>
        /// Sole dependency; Install sends every statement through it.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Install writes the literal 'NewsViewer' into the Plugin row rather than using this
        /// constant, so the two must be changed together to stay in step.
        /// </summary>
        private const string PluginCode = "NewsViewer";

        public NewsViewerPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            // Rejects a null service at construction, so Install cannot fail later on a missing
            // dependency.
            if (executeRawSqlService == null) throw new ArgumentNullException(nameof(executeRawSqlService));
            this.executeRawSqlService = executeRawSqlService;
        }

        public string Code
        {
            get
            {
                return PluginCode;
            }
        }

        public string Description { get; private set; }

        /// <summary>
        /// Runs the statements one by one in order, with no transaction and no try/catch. An
        /// exception from Execute therefore propagates out of Install instead of becoming an IError
        /// entry, and rows inserted before it remain. The returned list is always empty.
        /// </summary>
        public IList<IError> Install()
        {
            executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('NewsViewer', 'News Viewer', 0, 0)");

            //translations
            executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Add_Comment_Button','Add comment')");
            executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Button','Show more')");
            executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Comments_Button','Show more comments')");
            executeRawSqlService.Execute("INSERT INTO [Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_Less_Comments_Button','Show less comments')");

            // Each TranslationId comes from a subquery on Code. If the migration has already
            // inserted the same codes, that subquery returns several Ids and SQL Server rejects
            // the insert.
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Add Comment',(SELECT Id FROM [Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more comments',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show less comments',(SELECT Id FROM [Translation] WHERE CODE = 'Show_Less_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Dodaj komentarz',(SELECT Id FROM [Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Więcej',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Więcej komentarzy',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl','Mniej komentarzy',(SELECT Id FROM [Translation] WHERE CODE = 'Show_Less_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Lägg till kommentar',(SELECT Id FROM [Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Visa fler',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Visa fler kommentarer',(SELECT Id FROM [Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv','Visa färre kommentarer',(SELECT Id FROM [Translation] WHERE CODE = 'Show_Less_Comments_Button'))");

            return new List<IError>();
        }

        /// <summary>
        /// Returns a new empty dictionary for any id, so this plugin reports nothing to translate.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns an empty map for any portlet, since the plugin has no object ids to remap.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// No-op; the plugin keeps no query ids, so the mappings are ignored.
        /// </summary>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// No-op; the workflow mappings are ignored.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        /// <summary>
        /// Returns a new empty dictionary for any id.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            return new Dictionary<Guid, Workflow>();
        }
        /// <summary>
        /// Returns a new empty list for any id.
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <summary>
        /// No-op; the portlet id map is ignored.
        /// </summary>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// The plugin has no configuration, so the empty object is an empty string.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        /// <summary>
        /// Accepts any id without checks.
        /// </summary>
        public void ValidateModel(int id)
        {
        }
    }
}
