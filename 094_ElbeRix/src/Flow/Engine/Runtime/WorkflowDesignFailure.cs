/*
 * Holds a design-time failure as a description and the workflow step it concerns; neither is
 * checked for null, so DisplayText returns whatever description was given.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using ElbeRix.Flow.Engine.Model;
    using _ = ElbeRix.Flow.Engine.Resources.strings;

    public class WorkflowDesignFailure : WorkflowFailure
    {
        public WorkflowDesignFailure(string description, WorkflowStep step)
        {
            Step = step;
            Description = description;
        }

        public string Description { get; private set; }
        public WorkflowStep Step { get; private set; }

        public override string DisplayText
        {
            get { return Description; }
        }
    }
}
