/*
 * Describes one handover as transferable data. It holds a flag for whether the handover already
 * started locally, extra credentials, connector authentication details, an access token and the
 * packed execution to deliver.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedHandover
    {
        /// <summary>
        /// Both credential lists start empty rather than null, so callers can add to them at once.
        /// AccessToken and DeliverableExecution stay null until set.
        /// </summary>
        public SharedHandover()
        {
            AdditionalCredentials = new List<SharedExternalCredential>();
            ConnectorAuthenticationInfos = new List<SharedConnectorAuthenticationInfo>();
        }

        public bool AlreadyStartedLocally { get; set; }

        public List<SharedExternalCredential> AdditionalCredentials { get; set; }

        public List<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; }
        public string AccessToken { get; set; }

        public PackedContent DeliverableExecution { get; set; }
    }
}
