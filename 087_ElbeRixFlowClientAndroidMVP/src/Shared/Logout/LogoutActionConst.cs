/*
 * Holds the intent action string that identifies the logout broadcast.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared.Logout
{
    public static class LogoutActionConst
    {
        public static string LogoutAction => "se.elberix.flow.ng.logout";
    }
}
