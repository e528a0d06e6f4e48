/*
 * Adds LDAP domain and credentials to the schedule fields kept by SharedSyncSourceBase. The domain
 * and credentials stay null until assigned.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Shared configuration settings for LDAP
    /// </summary>
    public class SharedAdLdapConfig : SharedSyncSourceBase
    {
        private string _domain;
        private string _user;
        private string _password;

        /// <summary>
        /// Passes the schedule values to the base constructor unchanged.
        /// </summary>
        public SharedAdLdapConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization)
            : base(scheduleSync, syncHour, syncMinute, lastSynchronization)
        {
        }

        public string Domain { get { return _domain; } set { _domain = value; } }
        public string User { get { return _user; } set { _user = value; } }
        public string Password { get { return _password; } set { _password = value; } }
    }
}
