/*
 * Bundles a workflow header, a packed content payload and a string key into one transferable
 * value. The three-argument constructor assigns them without null checks, and the empty
 * constructor leaves all three null.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedExecutionSeed
    {
        public SharedExecutionSeed(
            SharedWorkflowHeader workflowHeader,
            PackedContent seedTrinkets,
            string key)
        {
            WorkflowHeader = workflowHeader;
            SeedTrinkets = seedTrinkets;
            Key = key;
        }

        public string Key { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public PackedContent SeedTrinkets { get; set; }

        public SharedExecutionSeed()
        {
        }
    }
}
