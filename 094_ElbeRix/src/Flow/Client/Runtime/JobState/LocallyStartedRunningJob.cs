/*
 * A running job started on this device, which adds nothing to RunningJob and packs to, and unpacks
 * from, a plain PackedRunningJob.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class LocallyStartedRunningJob: RunningJob, ICanBePacked
    {
        public LocallyStartedRunningJob(Guid workflowIdentity, Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IJobEnvironment environment, string title, string icon, IEnumerable<Guid> suitcaseVersionIdentifiers)
            : base(workflowIdentity, workflowVersion, executionIdentity, processIdentity, environment, title, icon, suitcaseVersionIdentifiers)
        {
        }

        /// <summary>
        /// Explicit interface implementation that exposes the protected RunningJob.Pack, so the
        /// result is the base container with no wrapper.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
            return Pack(packingContext);
		}

        public LocallyStartedRunningJob(PackedRunningJob packed, PackingContext packingContext)
            : base(packed, packingContext)
		{
		}
    }
}
