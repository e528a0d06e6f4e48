/*
 * Loads an icon from the file path worked out for its icon string and side length. When loading
 * gives nothing, it uses a default icon source instead.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Icons
{
    public class FileIconSource<TIcon> : IIconSource<TIcon>
    {
        private readonly IImageLoader<TIcon> _imageLoader;
        private readonly IIconSource<TIcon> _defaultIconSource;
        private readonly IIconStringPathResolver _pathResolver;

        public FileIconSource(IImageLoader<TIcon> imageLoader, IIconSource<TIcon> defaultIconSource, IIconStringPathResolver pathResolver)
        {
            _imageLoader = imageLoader;
            _defaultIconSource = defaultIconSource;
            _pathResolver = pathResolver;
        }
        public TIcon Get(string iconString, int sideLength)
        {
            // The resolver gets the side length too, so each size can map to its own file. The
            // default source is called only when the load gives no image.
            return _imageLoader.Load(_pathResolver.GetPath(iconString, sideLength)).Otherwise(() => _defaultIconSource.Get(iconString, sideLength));
        }
    }
}
