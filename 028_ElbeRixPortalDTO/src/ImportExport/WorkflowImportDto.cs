/*
 * Pairs an old and a new workflow description for import mapping; both are created in the
 * constructor, so neither is null afterwards. Each description defaults to the "Datasource" type
 * and derives ConfigureInputTable from its type.
 */
using System;

namespace ElbeRix.Portal.DTO.ImportExport
{
    public class WorkflowImportDto
    {
        public WorkflowImportMapperDto OldWorkflow { get; set; }
        public WorkflowImportMapperDto NewWorkflow { get; set; }

        public WorkflowImportDto()
        {
            OldWorkflow = new WorkflowImportMapperDto();
            NewWorkflow = new WorkflowImportMapperDto();
        }
    }

    public class WorkflowImportMapperDto
    {
        public Guid WorkflowId { get; set; }
        public string RootElementName { get; set; }
        public string OutputVariable { get; set; }
        public string Name { get; set; }
        public string WorkflowType { get; set; } = ElbeRix.Portal.DTO.ImportExport.WorkflowType.DataSource;
        /// <summary>
        /// True for any type but "Datasource" and "Application", compared case-sensitively: "CRUD"
        /// gives true, "Datasource" gives false, and null or "datasource" give true.
        /// </summary>
        public bool ConfigureInputTable => this.WorkflowType != ElbeRix.Portal.DTO.ImportExport.WorkflowType.DataSource && this.WorkflowType != ElbeRix.Portal.DTO.ImportExport.WorkflowType.Application;
    }

    /// <summary>
    /// Plain static fields rather than constants, so the WorkflowType default and the
    /// ConfigureInputTable check read whatever values these fields hold at that moment.
    /// </summary>
    public static class WorkflowType
    {
        public static string DoubleClick = "Double click";
        public static string Custom = "Custom";
        public static string Crud = "CRUD";
        public static string DataSource = "Datasource";
        public static string Application = "Application";
    }


}
