/*
 * Pairs a workflow header with the workflow itself, which is held as a serialized string.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedWorkflowEnvelope
    {
        public SharedWorkflowHeader Header { get; set; }

        public string SerializedWorkflow { get; set; }
    }
}
