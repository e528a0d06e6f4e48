/*
 * Draws the coloured Flow logo drawable into a new ARGB bitmap, which serves as the default
 * branding logo.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public class DefaultLogoSource : ILogoSource<Bitmap>
    {
        private readonly Context _context;

        public DefaultLogoSource(Context context)
        {
            _context = context;
        }

        public Bitmap Get(int width, int height)
        {
            using (var drawable = ContextCompat.GetDrawable(_context, Resource.Drawable.flow_logo_colored))
            {
                // The bitmap takes the drawable's intrinsic size. Argb8888 keeps the logo's
                // transparency.
                var bitmap = Bitmap.CreateBitmap(
                    drawable.IntrinsicWidth,
                    drawable.IntrinsicHeight,
                    Bitmap.Config.Argb8888);

                using (var viewConvert = new Canvas(bitmap))
                {
                    // The bounds match the canvas, and so the bitmap, which makes the drawable
                    // fill the whole image.
                    drawable.SetBounds(0, 0, viewConvert.Width, viewConvert.Height);
                    drawable.Draw(viewConvert);

                    // The canvas and the drawable are disposed on return, but the bitmap is not;
                    // the caller owns it.
                    return bitmap;
                }
            }
        }
    }
}
