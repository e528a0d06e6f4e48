using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Icons
{
    /// <summary>
    /// Caches by icon string and side length, so each size asked for an icon is kept on its own.
    /// </summary>
    public class CachingIconSource<TIcon> : IIconSource<TIcon>
    {
        private readonly IInMemoryCache<TIcon> _cache;
        private readonly IIconSource<TIcon> _inner;

        public CachingIconSource(IInMemoryCache<TIcon> cache, IIconSource<TIcon> inner)
        {
            _cache = cache;
            _inner = inner;
        }

        public TIcon Get(string iconString, int sideLength)
        {
            var key = $"{iconString}@{sideLength}";
            return _cache.Get(key).Otherwise(() => _cache.Put(key, _inner.Get(iconString, sideLength)));
        }
    }
}
