/*
 * Records one executed step: its step and instance ids, client message, whether it is a user step,
 * display name and path.
 */
using System;

namespace ElbeRix.Workflow.Execution
{
	[Serializable]
    public class WorkflowExecutedStepInfo
    {
        public Guid StepGuid { get; set; }
        public Guid StepInstanceGuid { get; set; }
        public String ClientMessage { get; set; }
        public bool IsUserStep { get; set; }
        public String DisplayName { get; set; }
        public String Path { get; set; }
    }
}
