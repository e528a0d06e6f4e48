/*
 * Declares Android image helpers: reading an orientation string for an Android.Net Uri through a
 * Context, and producing rotated, rescaled or scaled bitmaps from a source bitmap.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;

namespace ElbeRix.Flow.Client.Android.Services.Interfaces
{
    public interface IAndroidImageFactory
    {
        string GetResolveOrientation(Context context, Uri uri);

        string GetOrientation(Context context, Uri uri);

        Bitmap RotateAndRescaleImage(Bitmap sourceImage, int newWidth, int newHeight, int rotation);

        Bitmap CreateScaledBitmap(Bitmap sourceImage, int newWidth, int newHeight);
    }
}
