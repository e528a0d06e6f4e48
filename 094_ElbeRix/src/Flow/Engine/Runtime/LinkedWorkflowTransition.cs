/*
 * Describes a transition into a linked workflow: the linked version, the workflow identifier, and
 * the trinket space to start with. The constructor sets all three, and the private setters keep
 * them fixed from outside the class.
 */
using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime
{
	public class LinkedWorkflowTransition
	{
        public LinkedWorkflowTransition(Guid linkedVersionIdentifier, Guid workflowIdentifier, ITrinketSpace startTrinketSpace)
		{
			StartTrinketSpace = startTrinketSpace;
			LinkedVersionIdentifier = linkedVersionIdentifier;
			WorkflowIdentifier = workflowIdentifier;
		}

		public ITrinketSpace StartTrinketSpace { get; private set; }
		public Guid LinkedVersionIdentifier { get; private set; }
		public Guid WorkflowIdentifier { get; private set; }
	}
}
