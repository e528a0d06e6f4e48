/*
 * Root record for a job started on this device. It adds no state to RunningJob: every constructor
 * forwards its arguments, its packed form or its container's Parent to the base.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class LocallyStartedRunningJob : RunningJob, ICanBePacked, ITypeConvertable
    {
        public LocallyStartedRunningJob(Guid workflowIdentity, Guid workflowVersion, Guid executionIdentity, Guid? processIdentity,
            IWatcher changeWatcher, string title, string icon, IEnumerable<Guid> suitcaseVersionIdentifiers,
            bool preventUserGoBack, bool preventUserToPause) : base(workflowIdentity, workflowVersion, executionIdentity,
            processIdentity, changeWatcher, title, icon, suitcaseVersionIdentifiers, preventUserGoBack, preventUserToPause)
        {
        }

        /// <summary>
        /// Explicit implementation, so that packing through ICanBePacked uses the inherited
        /// RunningJob packing.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext) => Pack(packingContext);

        public LocallyStartedRunningJob(PackedRunningJob packed, PackingContext packingContext) : base(packed, packingContext)
        {
        }

        /// <summary>
        /// Only the container's Parent part is used, since this type keeps nothing of its own.
        /// </summary>
        public LocallyStartedRunningJob(LocallyStartedRunningJobContainer container, PackingContext context) : base(container.Parent, context)
        {
        }
    }
}
