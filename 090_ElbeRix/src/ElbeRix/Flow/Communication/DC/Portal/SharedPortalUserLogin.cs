/*
 * A user's login paired with the full user name.
 */
namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalUserLogin
    {
        public string Login { get; set; }

        public string FullUserName { get; set; }
    }
}
