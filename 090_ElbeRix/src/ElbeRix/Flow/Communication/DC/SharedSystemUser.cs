/*
 * Pairs a system name with a user name. The two-argument constructor sets both, and the empty one
 * leaves both null.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSystemUser
    {
        public SharedSystemUser()
        {
        }

        public SharedSystemUser(string system, string user)
        {
            this.System = system;
            User = user;
        }

        public string System { get; set; }
        public string User { get; set; }
    }
}
