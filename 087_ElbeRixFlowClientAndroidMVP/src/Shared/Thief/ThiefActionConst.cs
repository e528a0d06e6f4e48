/*
 * Holds the intent action string of the show-thief broadcast.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared.Thief
{
    public static class ThiefActionConst
    {
        public static string ShowThiefAction => "se.elberix.flow.engine.showthief";
    }
}
