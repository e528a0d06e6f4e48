/*
 * A running job built from an ExecutionInfo, whose workflow header and shared data supply its ids.
 * It packs as a PackedPickedUpRunningJob whose Parent carries the base job fields.
 */
using System;
using System.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class PickedUpRunningJob : RunningJob, ICanBePacked
    {
        public ExecutionInfo ExecutionInfo { get; private set; }

        public override string ReceivedKey
        {
            get
            {
                return ReceivedJobKey.FromHandedOver(ExecutionInfo);
            }
        }

        public PackingContainer Pack(PackingContext context)
        {
            PackedPickedUpRunningJob packed =
                new PackedPickedUpRunningJob
                {
                    ExecutionInfo = ExecutionInfo.Shared
                };

            // WithParent attaches the base container, which the unpacking constructor below reads
            // back as packed.Parent.
            return packed.WithParent(base.Pack(context));
        }

        public PickedUpRunningJob(PackedPickedUpRunningJob packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Only the shared part is packed, so the ExecutionInfo is rebuilt with the IPackingKit
            // peeked from the context; the context must hold one.
            ExecutionInfo = new ExecutionInfo(packed.ExecutionInfo.Thing, packingContext.Peek<IPackingKit>());
        }

        /// <summary>
        /// Picked-up jobs start with no suitcase version ids.
        /// </summary>
        public PickedUpRunningJob(ExecutionInfo execution, IJobEnvironment environment, string title, string icon)
            : base(execution.WorkflowHeader.Identity, execution.WorkflowHeader.Version, execution.Shared.ExecutionIdentity, execution.Shared.ProcessIdentity, environment, title, icon, Enumerable.Empty<Guid>())
        {
            ExecutionInfo = execution;
        }
    }
}
