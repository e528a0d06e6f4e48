/*
 * Reports an import's outcome: a success flag, a fault reason, and the lists of imported connector
 * and workflow DTOs.
 */
using ElbeRix.Portal.DTO.ImportExport;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
    public class ImportViewModel
    {
        public bool Imported { get; set; }

        public ImportFaultReason FaultReason { get; set; }

        public List<ConnectorImportDto> Connectors { get; set; }

        public List<WorkflowImportDto> Workflows { get; set; }
    }
}
