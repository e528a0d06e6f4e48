/*
 * Wraps the single-connection step values an entry point is built from; Parent can only be set
 * from inside this class.
 */
namespace ElbeRix.Flow.Engine.Model.TypeConverters.Containers
{
    public class WorkflowEntryPointContainer
    {
        public WorkflowEntryPointContainer(SingleConnectionStepContainer parent)
        {
            Parent = parent;
        }

        public SingleConnectionStepContainer Parent { get; private set; }
    }
}
