/*
 * Renders the brand logo vector drawable into a new ARGB_8888 bitmap at the drawable's intrinsic
 * size.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    /// <summary>
    /// Creates a bitmap from the FLOW native logo as the source image.
    /// </summary>
    public class DefaultLogoSource : ILogoSource<Bitmap>
    {
        private readonly Context _context;

        public DefaultLogoSource(Context context)
        {
            _context = context;
        }

        public Bitmap Get(int width, int height)
        {
            using (var drawable = ContextCompat.GetDrawable(_context, Resource.Drawable.vector_elberix_brandlogo))
            {
                var bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
                using (var canvas = new Canvas(bitmap))
                {
                    // The bounds must cover the whole canvas, or the drawable would draw into its
                    // default empty bounds.
                    drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
                    drawable.Draw(canvas);
                    // The canvas and drawable wrappers are disposed, but the bitmap is returned
                    // and belongs to the caller.
                    return bitmap;
                }
            }
        }
    }
}
