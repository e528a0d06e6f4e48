/*
 * Reads an int extra and treats -1 or a null intent as absent: a stored 7 gives true and 7, while
 * a stored -1 gives false.
 */
using System.Diagnostics.CodeAnalysis;
using Android.Content;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util
{
    public static class IntentExtensions
    {
        public static bool TryParseIntExtra(this Intent intent, string name, [NotNullWhen(true)] out int? intExtra)
        {
            var result = intent?.GetIntExtra(name, -1);
            intExtra = result != -1 ? result : null;
            return intExtra.HasValue;
        }
    }
}
