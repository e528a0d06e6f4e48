/*
 * Root record for a job picked up from a handover. All base identities come from its
 * ExecutionInfo, its suitcase list is empty, and its received key is derived from the same info.
 * Packing stores only the shared part of the info beside the base data. Unpacking rebuilds the
 * full info asynchronously with the packing kit taken from the context.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class PickedUpRunningJob : RunningJob, ICanBePacked, ITypeConvertable
    {
        public PickedUpRunningJob(
            ExecutionInfo execution,
            IWatcher changeWatcher, string title, string icon, bool preventGoBack, bool preventToPause)
            : base(execution.WorkflowHeader.Identity, execution.WorkflowHeader.Version,
                execution.Shared.ExecutionIdentity, execution.Shared.ProcessIdentity, changeWatcher, title, icon,
                Enumerable.Empty<System.Guid>(), preventGoBack, preventToPause)
        {
            ExecutionInfo = execution;
        }

        public ExecutionInfo ExecutionInfo { get; }

        public override string ReceivedKey => ReceivedJobKey.FromHandedOver(ExecutionInfo);

        #region packing

        public PackingContainer Pack(PackingContext context)
        {
            var packed = new PackedPickedUpRunningJob();
            // Only ExecutionInfo.Shared is stored; the rest of the info is recreated when
            // unpacking.
            packed.ExecutionInfo = ExecutionInfo.Shared;
            return packed.WithParent(base.Pack(context));
        }

        public PickedUpRunningJob(PackedPickedUpRunningJob packed, PackingContext packingContext) : base(
            packed.Parent, packingContext)
        {
            // A constructor cannot await, so the rebuild runs through BlockableTask.Run and is
            // waited for synchronously; the async Create below awaits it instead.
            ExecutionInfo = BlockableTask.Run(async () =>
                await Client.Runtime.ExecutionInfo.Create(packed.ExecutionInfo.Thing,
                    packingContext.Peek<IPackingKit>())).GetAwaiter().GetResult();
        }

        public static async ValueTask<PickedUpRunningJob> Create(PickedUpRunningJobContainer container, PackingContext context)
        {
            var executionInfo = await Client.Runtime.ExecutionInfo.Create(container.ExecutionInfo, context.Peek<IPackingKit>());
            return new PickedUpRunningJob(container, context, executionInfo);
        }

        /// <summary>
        /// Private, so the container path goes through Create, which supplies the already awaited
        /// info.
        /// </summary>
        private PickedUpRunningJob(PickedUpRunningJobContainer container, PackingContext context, ExecutionInfo info) : base(container.Parent, context)
        {
            ExecutionInfo = info;
        }

        #endregion
    }
}
