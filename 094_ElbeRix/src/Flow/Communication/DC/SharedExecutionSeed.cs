/*
 * Holds a workflow header, packed seed trinkets and a string key. The three-argument constructor
 * sets all three, and the parameterless one sets none.
 */
namespace ElbeRix.Flow.Communication.DC {
    public class SharedExecutionSeed {
        public SharedExecutionSeed(SharedWorkflowHeader workflowHeader, PackedContent seedTrinkets, string key) {
            this.WorkflowHeader = workflowHeader;
            this.SeedTrinkets = seedTrinkets;
            this.Key = key;
        }
        public string Key { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public PackedContent SeedTrinkets { get; set; }

        public SharedExecutionSeed() { }
    }
}
