/*
 * String constants shared across the app: the intent name of the main launcher activity and a key
 * for recreation state.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public static class AppConstants
    {
        public const string MainLauncherActivityIntentName = "se.elberix.flow.ng.android.main.launcher";

        public const string RecreationStateKey = "se.elberix.flow.ng.is_recreating_state";
    }
}
