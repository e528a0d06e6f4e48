/*
 * Loads the logo from a file path and hands the request to a fallback source when loading gives
 * nothing.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class FileLogoSource<T> : ILogoSource<T>
    {
        private readonly IImageLoader<T> _imageLoader;
        private readonly ILogoSource<T> _fallback;
        private readonly ILogoPathProvider _logoPathProvider;

        public FileLogoSource(IImageLoader<T> imageLoader, ILogoSource<T> fallback, ILogoPathProvider logoPathProvider)
        {
            _imageLoader = imageLoader;
            _fallback = fallback;
            _logoPathProvider = logoPathProvider;
        }

        public T Get(int width, int height)
        {
            // The path is asked for on every call. The fallback is run only when the loader
            // returns no image.
            return _imageLoader.Load(_logoPathProvider.GetPath())
                .Otherwise(() => _fallback.Get(width, height));
        }
    }


}
