using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using ElbeRix.Framework.Util;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    /// <summary>
    /// Holds a main drawable resource id and an optional overlay id. GetIcon returns the main
    /// drawable alone, or main and overlay combined through CombineDrawables.
    /// </summary>
    public readonly struct ResolvedIcon
    {
        private readonly int _main;
        private readonly IMaybe<int> _secondary;
        private readonly Context _context;

        public ResolvedIcon(Context context, int main, IMaybe<int> secondary)
        {
            _context = context;
            _main = main;
            _secondary = secondary;
        }

        public int GetMain() => _main;

        /// <summary>
        /// -1 stands in for a missing overlay, but GetIcon calls this only when the overlay is
        /// present.
        /// </summary>
        private int GetSecondary() => _secondary.Select(r => r).Otherwise(-1);

        public Drawable GetIcon()
        {
            return _secondary.IsNone()
                ? ContextCompat.GetDrawable(_context, _main)
                : DrawableExtensions.CombineDrawables(_context, _main, GetSecondary(), 100);
        }
    }
}
