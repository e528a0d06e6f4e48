/*
 * Bundles a workflow identifier and version, a designer label, and a packed connector task with
 * its packed arguments.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedAdHocConnectorTask
    {
        public Guid WorkflowId { get; set; }
        public Guid WorkflowVersion { get; set; }
        public string DesignerLabel { get; set; }
        public PackedContent PackedConnectorTask { get; set; }
        public PackedContent PackedArguments { get; set; }
    }
}
