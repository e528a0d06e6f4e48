/*
 * Wraps a shared execution info together with its public properties, unpacked through a packing
 * kit. Instances are built only by Create, which unpacks the data once; the other members read
 * straight from the shared object.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
    public class ExecutionInfo
    {
        readonly SharedExecutionInfo shared;
        TrinketDictionary publicProperties;

        private ExecutionInfo(SharedExecutionInfo shared, TrinketDictionary publicProperties)
        {
            this.shared = shared;
            this.publicProperties = publicProperties;
        }

        public static async ValueTask<ExecutionInfo> Create(SharedExecutionInfo shared, IPackingKit kit)
        {
            // When the packed data is null nothing is unpacked, and an empty dictionary is used,
            // so PublicProperties is never null from this path.
            var publicProperties = shared.PublicProperties.Data != null
                ? await kit.ReadAndUnpackAsync<TrinketDictionary>(shared.PublicProperties.Data)
                : new TrinketDictionary();

            return new ExecutionInfo(shared, publicProperties);
        }

        /// <summary>
        /// Serves as the key that ExecutionInfoCollection uses to match entries.
        /// </summary>
        public Guid HandoverIdentity => shared.HandoverIdentity;

        public SharedWorkflowHeader WorkflowHeader => shared.WorkflowHeader;

        public SharedExecutionInfo Shared => shared;

        /// <summary>
        /// The properties are unpacked once in Create and do not follow later changes to
        /// shared.
        /// </summary>
        public ITrinketSpace PublicProperties => publicProperties;
    }
}
