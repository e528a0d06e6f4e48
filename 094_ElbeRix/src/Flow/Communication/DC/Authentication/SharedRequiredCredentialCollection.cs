/*
 * States which credentials must be supplied: a flag for the flow password and a sequence of
 * SharedExternalCredential entries. These are the same shapes SharedFlowCredential holds.
 */
using System.Collections.Generic;


namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedRequiredCredentialCollection
    {
        #region ***Fields***

        private bool flowPasswordRequired;
        /// <summary>
        /// Null until assigned, because no constructor creates an empty sequence.
        /// </summary>
        private IEnumerable<SharedExternalCredential> externalCredentials;

        #endregion

        #region ***Properties***

        public bool FlowPasswordRequired
        {
            get { return flowPasswordRequired; }
			set { flowPasswordRequired = value; }
        }

        public IEnumerable<SharedExternalCredential> ExternalCredentials
        {
            get { return externalCredentials; }
			set { externalCredentials = value; }
        }

		#endregion
    }
}
