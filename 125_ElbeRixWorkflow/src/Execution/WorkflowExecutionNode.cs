/*
 * A node covers a range of step indexes together with its own trinkets, and both constructors
 * begin with start equal to end.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Execution
{
	[Serializable]
    public class WorkflowExecutionNode
    {
        public IDictionary<String, TrinketProxy> Trinkets { get; set; }

        public int StartStepIndex { get; set; }

        public int EndStepIndex { get; set; }

        public WorkflowExecutionNode()
        {
            this.StartStepIndex = this.EndStepIndex = 0;
            this.Trinkets = new Dictionary<String, TrinketProxy>();
        }

        public WorkflowExecutionNode(IDictionary<String, TrinketProxy> trinkets, int startStepIndex)
        {
            this.StartStepIndex = this.EndStepIndex = startStepIndex;
            // The given dictionary is copied, so later changes to the caller's dictionary do not
            // reach this node; a null argument gives an empty dictionary.
            this.Trinkets = trinkets == null ? new Dictionary<String, TrinketProxy>() : new Dictionary<String, TrinketProxy>(trinkets);
        }
    }
}
