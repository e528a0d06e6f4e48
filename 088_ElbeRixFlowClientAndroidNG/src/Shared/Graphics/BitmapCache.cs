/*
 * Adapts a MemoryLimitedBitmapCache to IInMemoryCache<Bitmap>, keyed by string. Get turns a miss,
 * or a stored entry that is not a Bitmap, into an empty maybe through the as-cast. Put hands back
 * the value it stored, so a caller can cache a bitmap and use it in one expression.
 */
using Android.Graphics;
using Java.Lang;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class BitmapCache : IInMemoryCache<Bitmap>
{
    private readonly MemoryLimitedBitmapCache _cache;

    public BitmapCache(MemoryLimitedBitmapCache cache)
    {
        _cache = cache;
    }

    public void Clear(string key)
    {
        _cache.Remove(key);
    }

    public IMaybe<Bitmap> Get(string key)
    {
        return Actually.IfNotNull(_cache.Get(key) as Bitmap);
    }

    public Bitmap Put(string key, Bitmap value)
    {
        _cache.Put(key, value);
        return value;
    }
}
