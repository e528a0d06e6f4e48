/*
 * String key for storing scroll state in a shared state bundle.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class SharedStateBundleKeys
    {
        public const string ScrollStateKey = "se.elberix.flow.shared.SCROLL_STATE";
    }
}
