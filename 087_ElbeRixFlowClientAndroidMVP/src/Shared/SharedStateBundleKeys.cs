/*
 * Shared bundle key for storing scroll state.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public static class SharedStateBundleKeys
    {
        public const string ScrollStateKey = "se.elberix.flow.shared.SCROLL_STATE";
    }
}
