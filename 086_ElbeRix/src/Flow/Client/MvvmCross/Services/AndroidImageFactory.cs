/*
 * Scales and rotates bitmaps and finds a content URI's image orientation as a string.
 * GetOrientation first asks the content resolver for an "orientation" column. When the query
 * returns no cursor, it falls back to reading the EXIF orientation tag from the stream. "0" is
 * returned when the EXIF read throws or the query does not return exactly one row.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using ElbeRix.Flow.Client.Android.Services.Interfaces;
using Exception = Java.Lang.Exception;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.MvvmCross.Services
{
    public class AndroidImageFactory : IAndroidImageFactory
    {
        public Bitmap CreateScaledBitmap(Bitmap sourceImage, int newWidth, int newHeight)
        {
            // Passing true turns on bilinear filtering while scaling.
            return Bitmap.CreateScaledBitmap(sourceImage, newWidth, newHeight, true);
        }

        public string GetResolveOrientation(Context context, Uri uri)
        {
            try
            {
                using (var inputStream = context.ContentResolver.OpenInputStream(uri))
                using (var exif = new ExifInterface(inputStream))
                {
                    // Returns the tag's raw string, which may be null when the image has no
                    // orientation tag.
                    return exif.GetAttribute(ExifInterface.TagOrientation);
                }
            }
            catch(Exception)
            {
                return "0";
            }

        }

        public string GetOrientation(Context context, Uri uri)
        {
            var orientation = context.ContentResolver.Query(uri, new[] { "orientation" }, null, null, null);
            if (orientation == null)
            {
                return GetResolveOrientation(context, uri);
            }

            // Zero rows or several rows both count as no orientation.
            if (orientation.Count != 1)
            {
                return "0";
            }

            orientation.MoveToFirst();

            return orientation.GetInt(0).ToString();
        }

        public Bitmap RotateAndRescaleImage(Bitmap sourceImage, int newWidth, int newHeight, int rotation)
        {
            using(var matrix = new Matrix())
            {
                matrix.PreRotate(rotation);
                // The image is scaled to the target size first, then the whole scaled bitmap is
                // rotated. A 90-degree rotation of a 200×100 result therefore comes out 100×200.
                return Bitmap.CreateBitmap(CreateScaledBitmap(sourceImage, newWidth, newHeight), 0, 0, newWidth, newHeight, matrix, false);
            }
        }
    }
}
