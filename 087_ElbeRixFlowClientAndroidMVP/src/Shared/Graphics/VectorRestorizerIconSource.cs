using Android.Content.Res;
using Android.Graphics;
using ElbeRix.Flow.Client.Presenter.Shared.Icons;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    /// <summary>
    /// Rasterizes one drawable resource into an ARGB_8888 bitmap at the drawable's intrinsic width
    /// and height, and returns a new bitmap on each call.
    /// </summary>
    public class VectorRestorizerIconSource : IIconSource<Bitmap>
    {
        private readonly Resources _resources;
        private readonly int _resourceId;

        public VectorRestorizerIconSource(Resources resources, int resourceId)
        {
            _resources = resources;
            _resourceId = resourceId;
        }

        public Bitmap Get(string iconString, int sideLength)
        {
            using var vd = _resources.GetDrawable(_resourceId);
            var bitmap = Bitmap.CreateBitmap(vd.IntrinsicWidth, vd.IntrinsicHeight, Bitmap.Config.Argb8888);
            using var canvas = new Canvas(bitmap);
            // The bounds match the canvas, which is the intrinsic size, so the drawable is drawn
            // 1:1 and fills the whole bitmap.
            vd.SetBounds(0, 0, canvas.Width, canvas.Height);
            vd.Draw(canvas);
            return bitmap;
        }
    }
}
