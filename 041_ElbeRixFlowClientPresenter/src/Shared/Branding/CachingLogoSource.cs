/*
 * Wraps another logo source with an in-memory cache. Every Get and ClearCache call uses the one
 * LogoConst key.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class CachingLogoSource<TImage> : ILogoSource<TImage>
    {
        private readonly IInMemoryCache<TImage> _cache;
        private readonly ILogoSource<TImage> _source;

        public CachingLogoSource(IInMemoryCache<TImage> cache, ILogoSource<TImage> source)
        {
            _cache = cache;
            _source = source;
        }

        public void ClearCache() => _cache.Clear(LogoConst.LogoCacheKey);

        /// <summary>
        /// The key has no width or height in it, so all sizes share one cache entry until
        /// ClearCache removes it.
        /// </summary>
        public TImage Get(int width, int height) => _cache.GetOrAdd(LogoConst.LogoCacheKey, _ => _source.Get(width, height));
    }
}
