/*
 * Groups credentials in one object: a sequence of SharedExternalCredential entries, a separate
 * flow password and a bearer token. Each can be set on its own, and nothing checks them.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedFlowCredential
    {
        #region ***Fields***

        private IEnumerable<SharedExternalCredential> externalCredentialInfos;
        private string flowPassword;
        private string bearerToken;

        #endregion

        #region ***Properties***

        /// <summary>
        /// Typed as IEnumerable, so a caller may assign a lazy sequence that runs again on each
        /// enumeration. It stays null until assigned.
        /// </summary>
        public IEnumerable<SharedExternalCredential> ExternalCredentialInfos
        {
            get { return externalCredentialInfos; }
            set { externalCredentialInfos = value; }
        }

        public string FlowPassword
        {
            get { return flowPassword; }
			set { flowPassword = value; }
        }

        public string BearerToken
        {
            get { return bearerToken; }
			set { bearerToken = value; }
        }

		#endregion
    }
}
