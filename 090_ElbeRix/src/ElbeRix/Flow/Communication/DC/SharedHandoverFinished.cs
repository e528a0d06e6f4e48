/*
 * Pairs a handover identity with the time that handover finished.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedHandoverFinished
    {
        public Guid HandoverIdentity { get; set; }
        public DateTime Finished { get; set; }
    }
}
