/*
 * Loads raw logo data from a path and turns it into the output image at the requested size. The
 * work is split into three parts: the loader reads TInput, the resolver converts it, and the
 * fallback source covers a failed load.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class StreamLogoSource<TOutput, TInput> : ILogoSource<TOutput>
    {
        private readonly IImageLoader<TInput> _imageLoader;
        private readonly ILogoSource<TOutput> _fallback;
        private readonly ILogoPathProvider _logoPathProvider;
        private readonly ILogoResolver<TOutput, TInput> _logoResolver;

        public StreamLogoSource(IImageLoader<TInput> imageLoader, ILogoSource<TOutput> fallback, ILogoPathProvider logoPathProvider, ILogoResolver<TOutput, TInput> logoResolver)
        {
            _imageLoader = imageLoader;
            _fallback = fallback;
            _logoPathProvider = logoPathProvider;
            _logoResolver = logoResolver;
        }

        public TOutput Get(int width, int height)
        {
            // Match runs the first lambda when an image was loaded; that lambda resizes it through
            // the resolver. It runs the second, the fallback, when the load gives nothing. The
            // fallback is given the same width and height.
            return _imageLoader.Load(_logoPathProvider.GetPath())
                .Match(
                    f => _logoResolver.Resolve(f, width, height),
                    () => _fallback.Get(width, height)
                    );
        }
    }


}
