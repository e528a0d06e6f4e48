/*
 * Holds a main drawable id and an optional overlay id, bound to a context, and builds the drawable
 * on demand. When an overlay is present the two are merged through CombineDrawables; otherwise the
 * main drawable alone comes from ContextCompat.
 */
using Android.Content;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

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

    public int GetMain()
    {
        return _main;
    }

    private int GetSecondary()
    {
        // The -1 default is not reached from GetIcon, which calls this only when an overlay
        // exists.
        return _secondary.Select(r => r).Otherwise(-1);
    }

    public Drawable GetIcon()
    {
        if (!_secondary.IsNone())
        {
            return _context.CombineDrawables(_main, GetSecondary(), 100);
        }

        var drawable = ContextCompat.GetDrawable(_context, _main);
        return drawable!;
    }
}
