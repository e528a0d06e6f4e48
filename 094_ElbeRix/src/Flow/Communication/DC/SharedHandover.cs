/*
 * Holds a handover's local-start flag, extra external credentials and packed execution content.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedHandover {
        /// <summary>
        /// Starts with an empty credential list, so callers can add without a null check.
        /// </summary>
        public SharedHandover() {
            this.AdditionalCredentials = new List<SharedExternalCredential>();
        }
        public bool AlreadyStartedLocally { get; set; }
        public List<SharedExternalCredential> AdditionalCredentials { get; set; }
        public PackedContent DeliverableExecution { get; set; }
    }
}
