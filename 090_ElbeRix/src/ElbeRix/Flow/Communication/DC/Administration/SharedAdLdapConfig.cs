/*
 * Holds the domain and account used to reach an LDAP directory, on top of the schedule values the
 * constructor passes to SharedSyncSourceBase.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdLdapConfig: SharedSyncSourceBase
    {
        public SharedAdLdapConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization) : base(scheduleSync, syncHour, syncMinute, lastSynchronization) {

        }

        public string Domain { get; set; }

        public string User { get; set; }

        public string Password { get; set; }
    }
}
