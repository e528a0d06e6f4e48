/*
 * Carries a workflow's id, output variable and name for export.
 */
using System;

namespace ElbeRix.Portal.DTO.ImportExport
{
    public class WorkflowExportDto
    {
        public Guid WorkflowId { get; set; }
        public string OutputVariable { get; set; }
        public string Name { get; set; }
    }
}
