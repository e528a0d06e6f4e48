/*
 * Tells which credentials are needed: a flag for the flow password, plus the external credential
 * entries required.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedRequiredCredentialCollection
    {
        public bool FlowPasswordRequired { get; set; }

        //Extended to support usage of ExternalCredentialInfo
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
    }
}
