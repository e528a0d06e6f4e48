/*
 * Records which execution and step instance faulted while switching online, along with the fault
 * message.
 */
using System;

namespace ElbeRix.Workflow.Execution
{
	[Serializable]
    public class WorkflowExecutionSwitchOnlineFault
    {
        public string FaufaultedExecutionGuid { get; set; }
        public Guid StepInstanceGuid { get; set; }
        public String FaultMessage { get; set; }
    }
}
