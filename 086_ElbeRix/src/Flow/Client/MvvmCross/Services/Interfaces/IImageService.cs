/*
 * Image helpers: decode a stream sampled to a requested size into bytes, scale an Android bitmap
 * to a new size with its orientation corrected, and copy EXIF data into a stream.
 */
using System.IO;
using Android.App;
using Android.Content;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IImageService
    {
        byte[] DecodeSampledBitmapFromResource(Stream fullStream, int reqWidth, int reqHeight);
        global::Android.Graphics.Bitmap GetScaledBitmapWithCorrectOrientation(Context context, Uri uri, global::Android.Graphics.Bitmap sourceImage, int newWidth, int newHeight);
        Stream CopyExifData(Activity activity, Stream oldStream, string filePath);
    }
}
