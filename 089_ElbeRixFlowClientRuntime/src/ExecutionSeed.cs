using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Brings together details of a shared execution seed such as trinkets for the start of an execution and workflow
    /// header information about the workflow to start.
    /// </summary>
    public class ExecutionSeed
    {
        readonly SharedExecutionSeed shared;
        readonly TrinketDictionary seedTrinkets;

        private ExecutionSeed(SharedExecutionSeed shared, TrinketDictionary seedTrinkets)
        {
            this.shared = shared;
            this.seedTrinkets = seedTrinkets;
        }

        public static async ValueTask<ExecutionSeed> Create(SharedExecutionSeed shared, IPackingKit kit)
        {
            // Unlike ExecutionInfo, there is no null check, so seed data must be present.
            return new ExecutionSeed(shared, await kit.ReadAndUnpackAsync<TrinketDictionary>(shared.SeedTrinkets.Data));
        }

        public string Key => shared.Key;

        public SharedWorkflowHeader WorkflowHeader => shared.WorkflowHeader;

        public SharedExecutionSeed Shared => shared;

        public ITrinketSpace SeedTrinkets => seedTrinkets;
    }
}
