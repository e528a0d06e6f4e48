using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Icons
{
    /// <summary>
    /// Caches by icon string alone, so the first size asked for an icon is returned for every later
    /// size.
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

        public TIcon Get(string iconString, int sideLength) => _cache.Get(iconString).Otherwise(() => _cache.Put(iconString, _inner.Get(iconString, sideLength)));
    }
}
