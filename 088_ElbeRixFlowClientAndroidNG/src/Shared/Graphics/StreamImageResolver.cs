/*
 * Decodes an image stream into a Bitmap downsampled toward a requested size. When decoding yields
 * nothing or throws, it returns the fallback logo source's bitmap instead. The stream is read
 * twice, once for dimensions and once for pixels, so it must be seekable, and it is disposed on
 * every path.
 */
using Android.Graphics;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class StreamImageResolver : ILogoResolver<Bitmap, Stream?>
{
    private readonly IExceptionCaughtLogger _logger;
    private readonly ILogoSource<Bitmap> _fallback;

    public StreamImageResolver(IExceptionCaughtLogger logger, ILogoSource<Bitmap> fallback)
    {
        _logger = logger;
        _fallback = fallback;
    }

    public Bitmap Resolve(Stream? input, int width, int height)
    {
        try
        {
            // The first pass, with InJustDecodeBounds set, reads only the header into OutWidth and
            // OutHeight without allocating pixels.
            var rect = new Rect();
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true,
            };

            BitmapFactory.DecodeStream(input, rect, options);

            options.InSampleSize = CalculateScaleSampleSize(options, width, height);
            options.InJustDecodeBounds = false;

            // Rewinds the stream after the bounds pass consumed it. A null input fails here at the
            // latest and ends in the fallback.
            input!.Position = 0;
            var scaled = BitmapFactory.DecodeStream(input, rect, options);

            if (scaled == null)
            {
                return _fallback.Get(width, height);
            }

            return scaled;
        }
        catch (Exception e)
        {
            _logger.Caught(e);
            return _fallback.Get(width, height);
        }
        finally
        {
            // Runs after the bitmap or the fallback has been chosen, so the stream is closed even
            // when decoding fails.
            TryCloseStream(input);
        }
    }

    /// <summary>
    /// Errors from Dispose are logged and swallowed, so they cannot escape the finally block and
    /// replace the method's result.
    /// </summary>
    private void TryCloseStream(IDisposable? input)
    {
        try
        {
            input?.Dispose();
        }
        catch (Exception e)
        {
            _logger.Caught(e);
        }
    }

    /// <summary>
    /// Returns the largest power of two that keeps both halved dimensions at or above the request.
    /// For a 2000x1000 image and a 300x300 request, the halves are 1000 and 500. A size of 1 passes
    /// (500/1 ≥ 300), then 500/2 = 250 stops the loop, so the result is 2 and the decode comes out
    /// at 1000x500.
    /// </summary>
    private static int CalculateScaleSampleSize(BitmapFactory.Options? options, int reqWidth, int reqHeight)
    {
        var height = options!.OutHeight;
        var width = options.OutWidth;
        var inSampleSize = 1;

        if (height <= reqHeight && width <= reqWidth)
        {
            return inSampleSize;
        }

        var halfHeight = height / 2;
        var halfWidth = width / 2;

        // A non-positive requested dimension means no downsampling, but this check only applies
        // after the image-fits check above.
        if (reqHeight <= 0 || reqWidth <= 0)
        {
            return inSampleSize;
        }

        while (halfHeight / inSampleSize >= reqHeight && halfWidth / inSampleSize >= reqWidth)
        {
            inSampleSize *= 2;
        }

        return inSampleSize;
    }
}
