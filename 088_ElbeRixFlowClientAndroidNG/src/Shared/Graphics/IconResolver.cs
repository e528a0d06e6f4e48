/*
 * Turns an icon string into a ResolvedIcon by asking IconStringResourceIdMapper for drawable ids.
 * A string of the form "a-b" can resolve to a background drawable for the first part plus a small
 * overlay for the last part. Every other case, including a pair where only one half is found,
 * falls back to the single full drawable for the first part or to the default id.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class IconResolver : IIconResolver
{
    private readonly Context _context;
    private readonly IconStringResourceIdMapper _mapper;
    private readonly int _defaultResourceId;

    public IconResolver(
        Context context,
        IconStringResourceIdMapper mapper,
        int defaultResourceId)
    {
        _context = context;
        _mapper = mapper;
        _defaultResourceId = defaultResourceId;
    }

    public ResolvedIcon Resolve(string? resource)
    {
        // Null or empty input skips every lookup and yields the default drawable with no overlay.
        if (string.IsNullOrEmpty(resource))
        {
            return new ResolvedIcon(_context, _defaultResourceId, Actually.No<int>());
        }

        // Only the first and last dash-separated parts are used: for "a-b-c", main is "a" and the
        // overlay is looked up for "c".
        var parts = resource.Split('-');
        var main = parts.First();

        // With no dash, main is the whole string.
        if (parts.Length < 2)
        {
            return new ResolvedIcon(_context, _mapper.ResourceIdForFullIconString(main, _defaultResourceId), Actually.No<int>());
        }

        var second = resource.Split('-').Last();

        // The pair is used only when both the big and the small ids exist. With a big id but no
        // small one, the result drops to the full drawable for main, so the background id is never
        // used on its own.
        return _mapper.ResourceIdForBigIconString(main)
            .Match(
                icon =>
                {
                    var small = _mapper.ResourceIdForSmallIconString(second);

                    return new ResolvedIcon(
                        _context,
                        small.IsSome() ? icon : _mapper.ResourceIdForFullIconString(main, _defaultResourceId),
                        small);
                },
                () => new ResolvedIcon(_context, _mapper.ResourceIdForFullIconString(main, _defaultResourceId), Actually.No<int>()));
    }
}
