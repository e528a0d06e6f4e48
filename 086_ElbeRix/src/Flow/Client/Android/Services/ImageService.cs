/*
 * Provides three Android image helpers. One decodes a stream twice, first for its dimensions and
 * then subsampled by a power of two, and returns a 300 by 200 PNG thumbnail. Another reads the
 * EXIF orientation through the injected image factory and either rotates and rescales a bitmap or
 * only rescales it. The last copies a fixed set of EXIF tags from a source stream into the image
 * file at a path. It returns that file's bytes in a memory stream, or null on any failure.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Support.Media;
using Java.IO;
using ElbeRix.Flow.Client.Android.Services.Interfaces;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using System;
using System.IO;
using Stream = System.IO.Stream;
using ExifInterface = Android.Support.Media.ExifInterface;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class ImageService : IImageService
    {
        /// <summary>
        /// Orientation values as returned by GetOrientation. "0" and "1" mean no rotation; values
        /// not listed here, such as "2", still take the rotating branch with a rotation of 0.
        /// </summary>
        private const string Tablet = "0";
        private const string NormalOrientation = "1";
        private const string UpsideDown = "3";
        private const string MirrorVertical = "4";
        private const string MirrorHorizontalAndRotateRight = "5";
        private const string RotateLeft = "6";
        private const string MirorHorizontalAndRotateLeft = "7";
        private const string RotateRight = "8";

        private readonly IAndroidImageFactory AndroidImageFactory;

        public ImageService(IAndroidImageFactory androidImageFactory)
        {
            AndroidImageFactory = androidImageFactory;
        }

        /// <summary>
        /// The stream must be seekable because it is rewound for the second decode, and it is
        /// disposed here, so the caller cannot reuse it. The requested size only drives
        /// subsampling; the result is always a centre-cropped 300 by 200 thumbnail.
        /// </summary>
        public byte[] DecodeSampledBitmapFromResource(Stream fullStream, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds set, no pixels are allocated; only OutWidth and OutHeight
            // are filled in.
            BitmapFactory.DecodeStream(fullStream, new Rect(), options);

            // Calculate inSampleSize
            options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            fullStream.Position = 0;
            options.InJustDecodeBounds = false;


            using (var original = BitmapFactory.DecodeStream(fullStream, null, options))
            {
                fullStream.Dispose();
                var thumbImage = ThumbnailUtils.ExtractThumbnail(original, 300, 200);
                using (var ms = new MemoryStream())
                {
                    // PNG is lossless, so the quality argument 0 is ignored.
                    thumbImage.Compress(Bitmap.CompressFormat.Png, 0, ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Doubles the sample size while the halved dimensions divided by it stay above the
        /// request. For a 4000 by 3000 image and a 300 by 200 request the halves are 2000 and 1500.
        /// The loop reaches 2, 4 and 8, then stops because 1500 / 8 = 187 is not above 200. That
        /// gives 8 and a 500 by 375 decode.
        /// </summary>
        static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            var height = options.OutHeight;
            var width = options.OutWidth;
            var inSampleSize = 1;

            // An image already within the requested size on both sides decodes at full resolution.
            if (height > reqHeight || width > reqWidth)
            {
                var halfHeight = height / 2;
                var halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        public global::Android.Graphics.Bitmap GetScaledBitmapWithCorrectOrientation(Context context, Uri uri, global::Android.Graphics.Bitmap sourceImage, int newWidth, int newHeight)
        {
            var orientation = AndroidImageFactory.GetOrientation(context, uri);

            var requiresRotationAndResizing = !orientation.Equals(Tablet) && !orientation.Equals(NormalOrientation);

            Bitmap rescaledImage;
            if (requiresRotationAndResizing)
            {
                int rotation = 0;
                // Only the rotation part of the EXIF value is applied: "3" and "4" turn 180
                // degrees, "5" and "6" turn 90, and "7" and "8" turn -90; the mirroring is not
                // undone.
                switch (orientation)
                {
                    case Tablet:
                    case NormalOrientation:
                        throw new ArgumentException("Landscape and tablet should not be rotated");
                    case UpsideDown:
                    case MirrorVertical:
                        rotation = 180;
                        break;
                    case MirrorHorizontalAndRotateRight:
                    case RotateLeft:
                        rotation = 90;
                        break;
                    case MirorHorizontalAndRotateLeft:
                    case RotateRight:
                        rotation = -90;
                        break;
                }

                rescaledImage = AndroidImageFactory.RotateAndRescaleImage(sourceImage, newWidth, newHeight, rotation);
            }
            else
            {
                rescaledImage = AndroidImageFactory.CreateScaledBitmap(sourceImage, newWidth, newHeight);
            }

            return rescaledImage;
        }

        public Stream CopyExifData(Activity activity, Stream oldStream, string filePath)
        {
            try
            {
                // A seekable source is rewound so ExifInterface reads it from the start; a
                // non-seekable one is read from its current position.
                if (oldStream.CanSeek)
                    oldStream.Position = 0;
                using (var inExif = new ExifInterface(oldStream))
                {
                    var attributesToKeep = new[] { ExifInterface.TagApertureValue, ExifInterface.TagDatetime,
                    ExifInterface.TagDatetimeDigitized, ExifInterface.TagExposureTime, ExifInterface.TagFlash, ExifInterface.TagFocalLength,
                    ExifInterface.TagGpsAltitude, ExifInterface.TagGpsAltitudeRef, ExifInterface.TagGpsDatestamp, ExifInterface.TagGpsLatitude,
                    ExifInterface.TagGpsLatitudeRef, ExifInterface.TagGpsLongitude, ExifInterface.TagGpsLongitudeRef, ExifInterface.TagGpsProcessingMethod,
                    ExifInterface.TagGpsTimestamp, ExifInterface.TagImageLength, ExifInterface.TagImageWidth, ExifInterface.TagIsoSpeedRatings,
                    ExifInterface.TagMake, ExifInterface.TagModel, ExifInterface.TagSubsecTime, ExifInterface.TagSubsecTimeDigitized,
                    ExifInterface.TagSubsecTimeOriginal, ExifInterface.TagWhiteBalance };

                    //Copy to new file
                    using (var outExif = new ExifInterface(filePath))
                    {
                        // Only tags present in the source are written, so any tag missing there
                        // keeps whatever value the target file already has.
                        for (int i = 0; i < attributesToKeep.Length; i++)
                        {
                            var value = inExif.GetAttribute(attributesToKeep[i]);
                            if (value != null)
                                outExif.SetAttribute(attributesToKeep[i], value);
                        }
                        // SaveAttributes rewrites the file at filePath, which must already hold an
                        // image ExifInterface can edit.
                        outExif.SaveAttributes();
                    }
                    var fileStream = new File(filePath);
                    var outStream = new MemoryStream();
                    // The saved file is read back through the content resolver, so the returned
                    // stream carries the copied tags and starts at position 0.
                    activity.ContentResolver.OpenInputStream(Uri.FromFile(fileStream)).CopyTo(outStream);
                    outStream.Position = 0;

                    return outStream;
                }
            }
            catch (Exception)
            {
                // Any failure, including a missing or unsupported file, yields null instead of an
                // exception, so callers must check for null.
                return null;
            }
        }
    }
}
