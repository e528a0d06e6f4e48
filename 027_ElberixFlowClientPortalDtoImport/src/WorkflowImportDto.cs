/*
 * Holds workflow-type names and the old/new workflow pair an import maps, where WorkflowType
 * decides whether an input table is configured.
 */
using System;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public static class WorkflowType
    {
        public static string DoubleClick = "Double click";
        public static string Custom = "Custom";
        public static string Crud = "CRUD";
        public static string DataSource = "Datasource";
        public static string Application = "Application";

        public static string DropTask = "Drop task";
        public static string DeleteTask = "Delete task";
        public static string DropMarker = "Drop marker";
        public static string CreateNewMarker = "Create new marker";
        public static string CreateTask = "Create task";
        public static string CreateDependency = "Create dependency";
        public static string DeleteDependency = "Delete dependency";
        public static string OverlayDataSource = "Overlay DataSource";
    }

    public class WorkflowImportDto
    {
        public WorkflowImportMapperDto OldWorkflow { get; set; }

        public WorkflowImportMapperDto NewWorkflow { get; set; }

        /// <summary>
        /// Both sides are created up front so nested object initializers and GetWorkflows can set
        /// their members directly.
        /// </summary>
        public WorkflowImportDto()
        {
            OldWorkflow = new WorkflowImportMapperDto();
            NewWorkflow = new WorkflowImportMapperDto();
        }
    }

    public class WorkflowImportMapperDto
    {
        /// <summary>
        /// True for any type except Datasource and Application, compared case-sensitively, so false
        /// with the default type. The ImportExport prefix is needed because the property name hides
        /// the class.
        /// </summary>
        public bool ConfigureInputTable => WorkflowType != ImportExport.WorkflowType.DataSource && WorkflowType != ImportExport.WorkflowType.Application;

        public Guid WorkflowId { get; set; }
        public string RootElementName { get; set; }
        public string OutputVariable { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Entries built without a type, such as those from a portlet's Workflows list, stay
        /// Datasource.
        /// </summary>
        public string WorkflowType { get; set; } = ImportExport.WorkflowType.DataSource;
    }
}
