/*
 * Workflow record deserialized from a portlet's Workflow content JSON, where it is keyed by Guid.
 */
using System;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class WorkflowDto
    {
        public Guid Id { get; set; }
        public string RootElementName { get; set; }
        public string OutputVariable { get; set; }

        public string Name { get; set; }

        public string WorkflowType { get; set; }
    }
}
