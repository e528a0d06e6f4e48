/*
 * Holds the intent action that ThiefBroadcastSender sends.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared.Thief
{
    public static class ThiefActionConst
    {
        public static string ShowThiefAction => "se.elberix.flow.engine.showthief";
    }
}
