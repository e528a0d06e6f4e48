/*
 * Pairs a workflow header with the workflow itself in serialized string form.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowEnvelope
    {
        public SharedWorkflowHeader Header { get; set; }
        public string SerializedWorkflow { get; set; }
    }
}
