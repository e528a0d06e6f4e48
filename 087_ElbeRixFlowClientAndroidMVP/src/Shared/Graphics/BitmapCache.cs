/*
 * Adapts MemoryLimitedBitmapCache to IInMemoryCache of Bitmap. Lookups give none when the key is
 * missing or the stored entry is not a Bitmap, and Put returns the bitmap it stored so calls can
 * be chained.
 */
using Android.Graphics;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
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
            => Actually.IfNotNull(_cache.Get(key) as Bitmap);

        public Bitmap Put(string key, Bitmap value)
        {
            _cache.Put(key, value);
            return value;
        }
    }
}
