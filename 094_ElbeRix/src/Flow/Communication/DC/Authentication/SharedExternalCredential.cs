/*
 * Plain data holder for one credential set: a domain, a user name, a password and a flag, each
 * behind a get/set property with no checks or conversion.
 */
namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// SharedFlowCredential, SharedRequiredCredentialCollection and SharedDataSourceWorkflowRequest
    /// each hold a sequence of these.
    /// </summary>
    public class SharedExternalCredential
    {
        #region ***Fields***

        private string domain;
        private string userName;
        private string password;
        private bool isFlowDomain;

        #endregion

        #region ***Properties***

        public string Domain
        {
            get { return domain; }
			set { domain = value; }
        }

        public string UserName
        {
            get { return userName; }
			set { userName = value; }
        }

        public string Password
        {
            get { return password; }
			set { password = value; }
        }

        public bool IsFlowDomain
        {
            get { return isFlowDomain; }
			set { isFlowDomain = value; }
        }
        
        #endregion
    }
}
