using Android.Graphics;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using System;
using System.IO;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    /// <summary>
    /// Decodes a bitmap from a stream, downsampled toward the requested size, in two passes. A
    /// bounds-only decode reads the dimensions, a power-of-two sample size is chosen, the stream is
    /// rewound and decoded for real. A null decode or an exception returns the fallback logo at the
    /// requested size. The input stream is disposed on every path.
    /// </summary>
    public class StreamImageResolver : ILogoResolver<Bitmap, Stream>
    {
        private readonly IExceptionCaughtLogger _logger;
        private readonly ILogoSource<Bitmap> _fallback;

        public StreamImageResolver(IExceptionCaughtLogger logger, ILogoSource<Bitmap> fallback)
        {
            _logger = logger;
            _fallback = fallback;
        }

        public Bitmap Resolve(Stream input, int width, int height)
        {
            try
            {
                var rect = new Rect();
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };

                // With InJustDecodeBounds set, this pass returns no bitmap and only fills OutWidth
                // and OutHeight.
                BitmapFactory.DecodeStream(input, rect, options);
                options.InSampleSize = CalculateScaleSampleSize(options, width, height);
                options.InJustDecodeBounds = false;

                // Rewinding needs a seekable stream. If the stream cannot seek, this throws and
                // the catch returns the fallback.
                input.Position = 0;
                var returnBitmap = BitmapFactory.DecodeStream(input, rect, options);

                // DecodeStream returns null for data it cannot decode, and this is treated like a
                // failure.
                if (returnBitmap == null)
                    return _fallback.Get(width, height);

                return returnBitmap;
            }
            catch (Exception ex)
            {
                _logger.Caught(ex);
                return _fallback.Get(width, height);
            }
            finally
            {
                // Runs after both the normal and the fallback returns, so the caller must not use
                // the stream again.
                TryCloseStream(input);
            }
        }

        private void TryCloseStream(IDisposable input)
        {
            try
            {
                input?.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Caught(ex);
            }
        }

        /// <summary>
        /// Doubles the sample size while half the image still meets the request in both
        /// dimensions. For example, 4000x3000 at 500x500 gives 4.
        /// </summary>
        private static int CalculateScaleSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            var height = options.OutHeight;
            var width = options.OutWidth;

            var inSampleSize = 1;

            // Images already within the request in both dimensions keep a sample size of 1, and so
            // does a request with a zero or negative dimension.
            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                if (reqHeight > 0 && reqWidth > 0)
                {
                    while (((halfHeight / inSampleSize) >= reqHeight)
                           && ((halfWidth / inSampleSize) >= reqWidth))
                    {
                        inSampleSize *= 2;
                    }
                }
            }

            return inSampleSize;
        }
    }
}
