/*
 * Pairs a handover's identity with the time it finished.
 */
using System;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedHandoverFinished {
        public Guid HandoverIdentity { get; set; }
        public DateTime Finished { get; set; }
    }
}
