/*
 * Carries a flow password, a bearer token and any number of external credential entries together.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedFlowCredential
    {
        public IEnumerable<SharedExternalCredential> ExternalCredentialInfos { get; set; }

        public string FlowPassword { get; set; }

        public string BearerToken { get; set; }
    }
}
