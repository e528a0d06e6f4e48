/*
 * Intent action string on which LogoutBroadcastSender broadcasts a logout.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared.Logout;

public static class LogoutActionConst
{
    public static string LogoutAction => "se.elberix.flow.ng.logout";
}
