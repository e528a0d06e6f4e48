/*
 * Carries what is needed to start a linked workflow: the linked version identifier, the workflow
 * identifier and the starting trinket space. All three are set once, in the constructor.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;

    public class LinkedWorkflowTransition
    {
        public LinkedWorkflowTransition(Guid linkedVersionIdentifier, Guid workflowIdentifier, ITrinketSpace startTrinketSpace)
        {
            this.LinkedVersionIdentifier = linkedVersionIdentifier;
            this.WorkflowIdentifier = workflowIdentifier;
            this.StartTrinketSpace = startTrinketSpace;
        }

        public ITrinketSpace StartTrinketSpace { get; private set; }


        public Guid LinkedVersionIdentifier { get; private set; }


        public Guid WorkflowIdentifier { get; private set; }
    }
}
