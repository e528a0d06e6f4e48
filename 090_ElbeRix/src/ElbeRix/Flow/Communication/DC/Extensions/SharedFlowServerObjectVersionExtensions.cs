/*
 * Small helpers for a server object version: whether it is committed, its check-in time in local
 * time, and the number of the version that follows it.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedFlowServerObjectVersionExtensions
    {
        public static bool IsCommitted(this SharedFlowServerObjectVersion version)
        {
            // Null and versions still in Created or Acquired state count as uncommitted.
            return version != null && version.State != ServerObjectVersionState.Created && version.State != ServerObjectVersionState.Acquired;
        }

        public static DateTime CheckInTimeAsLocal(this SharedFlowServerObjectVersion version)
        {
            return version.CheckInTime.ToLocalTime();
        }

        /// <summary>
        /// A null version means none exists yet, so numbering starts at 1; otherwise version 3
        /// yields 4.
        /// </summary>
        public static int NextVersionNumber(this SharedFlowServerObjectVersion version)
        {
            if (version == null)
                return 1;

            return version.VersionNumber + 1;
        }
    }
}
