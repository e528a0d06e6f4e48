/*
 * App-wide string constants: an intent name for the main launcher activity, and a key marking the
 * recreating state.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class AppConstants
    {
        public const string MainLauncherActivityIntentName = "se.elberix.flow.ng.android.main.launcher";
        public const string RecreationStateKey = "se.elberix.flow.ng.is_recreating_state";
    }
}
