using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Client.Runtime
{
    public class ExecutionInfo
    {
        readonly SharedExecutionInfo shared;
        TrinketDictionary publicProperties;

        public ExecutionInfo(SharedExecutionInfo shared, IPackingKit kit)
        {
            this.shared = shared;
            // Missing data gives empty public properties instead of a null reference.
            publicProperties = shared.PublicProperties.Data != null
                ? kit.ReadAndUnpack<TrinketDictionary>(shared.PublicProperties.Data)
                : new TrinketDictionary();
        }

        public Guid HandoverIdentity => shared.HandoverIdentity;

        public SharedWorkflowHeader WorkflowHeader => shared.WorkflowHeader;

        public SharedExecutionInfo Shared => shared;

        /// <summary>
        /// The properties are unpacked once in the constructor and do not follow later changes to
        /// shared.
        /// </summary>
        public ITrinketSpace PublicProperties => publicProperties;
    }
}
