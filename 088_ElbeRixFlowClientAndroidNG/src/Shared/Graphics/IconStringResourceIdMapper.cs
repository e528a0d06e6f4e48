/*
 * Looks up drawable resource ids by name in the app package, using three naming patterns: w_<s>
 * for a full icon, w_<s>_bg for a background and w_small_<s> for an overlay. Android returns 0 for
 * an unknown name, and this code treats zero, a negative id and any exception as not found.
 */
using Android.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class IconStringResourceIdMapper
{
    private readonly Context _context;

    public IconStringResourceIdMapper(Context context)
    {
        _context = context;
    }

    public int ResourceIdForFullIconString(string iconString, int fallback)
    {
        try
        {
#pragma warning disable CA1416
            var result = _context?.Resources!.GetIdentifier($"w_{iconString}", "drawable", _context.PackageName)!;
#pragma warning restore CA1416

            // A null result, which comes from a null context, compares as false and so also yields
            // the fallback.
            return result > 0 ? result.Value : fallback;
        }
        catch
        {
            return fallback;
        }
    }

    public IMaybe<int> ResourceIdForBigIconString(string iconString)
    {
        int key;
        try
        {
#pragma warning disable CA1416
            var result = _context?.Resources!.GetIdentifier($"w_{iconString}_bg", "drawable", _context.PackageName)!;
#pragma warning restore CA1416
            // With a null context the result is null and Value throws; the catch turns that into
            // -1.
            key = result.Value;
        }
        catch
        {
            key = -1;
        }

        // Zero, meaning the name was not found, and the -1 sentinel both become an empty maybe.
        return key <= 0 ? Actually.No<int>() : key.ToSome();
    }

    public IMaybe<int> ResourceIdForSmallIconString(string iconString)
    {
        int key;
        try
        {
#pragma warning disable CA1416
            var result = _context?.Resources!.GetIdentifier($"w_small_{iconString}", "drawable", _context.PackageName)!;
#pragma warning restore CA1416
            key = result.Value;
        }
        catch
        {
            key = -1;
        }

        // Uses the same not-found rule as the background lookup.
        return key <= 0 ? Actually.No<int>() : key.ToSome();
    }
}
