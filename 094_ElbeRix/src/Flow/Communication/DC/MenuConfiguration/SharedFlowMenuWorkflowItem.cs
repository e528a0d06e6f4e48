/*
 * Workflow entry in a flow menu: item and server object identifiers, roles allowed to start the
 * workflow, and whether it has swimlanes.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuWorkflowItem
    {
        public Guid ItemIdentifier { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public List<string> RolesWhichCanStartWorkflow { get; set; }
        public bool HasSwimlanes { get; set; }
    }
}
