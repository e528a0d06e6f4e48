/*
 * Holds the domain, user name and password for a directory synchronisation source reached over
 * LDAP, with the schedule values inherited from ServerSyncSourceBase. The two constructors differ
 * only in where the schedule comes from, plain values or an XML element, and both then call Set
 * for the credentials. ToServer and ToShared copy the same three credentials and four schedule
 * values to and from SharedAdLdapConfig without checks.
 */
namespace ElbeRix.Flow.Server.DC
{
    using System.Xml.Linq;
    using ElbeRix.Flow.Communication.DC.Administration;

    public class ServerAdLdapConfig : ServerSyncSourceBase
    {
        #region Constructors	

        public ServerAdLdapConfig(
            string domain,
            string user,
            string password,
            bool scheduleSync,
            int syncHour,
            int syncMinute,
            string lastSynchronization)
            : base(scheduleSync, syncHour, syncMinute, lastSynchronization)
        {
            this.Set(domain, user, password);
        }

        public ServerAdLdapConfig(
            string domain,
            string user,
            string password,
            XElement element) :
            base(element)
        {
            this.Set(domain, user, password);
        }

        private void Set(string domain, string user, string password)
        {
            Domain = domain;
            User = user;
            Password = password;
        }
        #endregion Constructors



        #region Public Properties

        public string Domain { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// True only when all three strings are non-empty, so one null or empty value makes it
        /// false. This is not the inverse of IsDefaultDomain: with only Domain filled in, both
        /// properties are false.
        /// </summary>
        public bool IsConfigured => !(string.IsNullOrEmpty(this.Domain) ||
                                    string.IsNullOrEmpty(this.User) ||
                                    string.IsNullOrEmpty(this.Password));

		
        /// <summary>
        /// Indicates wether the LDAP is configured with default values (i.e. all strings are empty)
        /// </summary>
        public bool IsDefaultDomain => string.IsNullOrEmpty(this.Domain) &&
                                    string.IsNullOrEmpty(this.User) &&
                                    string.IsNullOrEmpty(this.Password);
        #endregion Public Properties

        #region Methods
        public static ServerAdLdapConfig ToServer(SharedAdLdapConfig config)
        {
            // Values are copied as they are, so empty credentials are accepted here and show up
            // only through IsConfigured.
            return new ServerAdLdapConfig(config.Domain, config.User, config.Password, config.ScheduleSync, config.SyncHour, config.SyncMinute, config.LastSynchronization);
        }

        public SharedAdLdapConfig ToShared()
        {
            return new SharedAdLdapConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization) 
            { 
                Domain = this.Domain, 
                User = this.User, 
                Password = this.Password 
            };
        }
		#endregion Methods

	}
}
