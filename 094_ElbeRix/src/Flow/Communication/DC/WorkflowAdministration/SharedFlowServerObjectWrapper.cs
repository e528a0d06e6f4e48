/*
 * Wraps a server object reference that may be null.
 */
namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectWrapper
    {
        public SharedFlowServerObject ServerObjectOrNull { get; set; }
    }
}
