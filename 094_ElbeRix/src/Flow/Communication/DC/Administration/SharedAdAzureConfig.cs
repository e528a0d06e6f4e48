/*
 * Adds Azure AD connection values (tenant, application and client ids, secret and a domain flag)
 * to the synchronization schedule fields kept by SharedSyncSourceBase. The constructor sets only
 * the schedule fields; the connection values stay null or false until assigned.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Share configuration settings for Azure AD
    /// </summary>
    public class SharedAdAzureConfig : SharedSyncSourceBase
    {
        private string _tenant;        
        private string _applicationId;        
        private string _clientId;        
        private string _applicationSecret;        
        private bool _includeDomain;

        /// <summary>
        /// Forwards all four schedule arguments unchanged; the base class does no range checks.
        /// </summary>
        public SharedAdAzureConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
            : base(scheduleSync, syncHour, syncMinute, lastSynchronization)
        {

        }

        public string Tenant { get { return _tenant; } set { _tenant = value; } }
        
        public string ApplicationId { get { return _applicationId; } set { _applicationId = value; } }
        
        public string ClientId { get { return _clientId; } set { _clientId = value; } }

        /// <summary>
        /// Holds the secret as a plain string, exactly as assigned.
        /// </summary>
        public string ApplicationSecret { get { return _applicationSecret; } set { _applicationSecret = value; } }

        public bool IncludeDomain { get { return _includeDomain; } set { _includeDomain = value; } }
    }
}
