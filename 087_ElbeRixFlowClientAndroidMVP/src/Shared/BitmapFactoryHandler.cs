/*
 * Decodes an image stream into a bitmap that is scaled down toward a requested size and turned
 * upright from its EXIF orientation. GetRotatedImage first reads the rotation, then decodes once
 * for dimensions only. It picks a power-of-two sample size with CalculateInSampleSize, rewinds and
 * decodes for real, and rotates the result when needed. The stream must be seekable, since its
 * position is reset between these reads.
 */
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public static class BitmapFactoryHandler
    {
        public static global::Android.Graphics.Bitmap? GetRotatedImage(System.IO.Stream source, global::Android.Graphics.Rect? bounds, int reqWidth, int reqHeight)
        {
            using var matrix = new global::Android.Graphics.Matrix();
            
            // GetRotation leaves the stream at position 0, and the bounds-only decode below relies
            // on that.
            int degree = GetRotation(source);
            matrix.PreRotate(degree);

            var photoOptions = new global::Android.Graphics.BitmapFactory.Options() { InJustDecodeBounds = true };
            global::Android.Graphics.BitmapFactory.DecodeStream(source, bounds, photoOptions);

            photoOptions.InSampleSize = CalculateInSampleSize(photoOptions, reqWidth, reqHeight);
            photoOptions.InJustDecodeBounds = false;

            source.Position = 0;
            var bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(source, bounds, photoOptions);

            // An unrotated bitmap is returned as decoded; otherwise a rotated copy is made through
            // the matrix.
            return degree == 0 ? bitmap : global::Android.Graphics.Bitmap.CreateBitmap(bitmap!, 0, 0, bitmap!.Width, bitmap.Height, matrix, false);
        }

        public static int CalculateInSampleSize(global::Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            var height = options.OutHeight;
            var width = options.OutWidth;
            var inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                // Halving first makes the loop stop at the largest factor that keeps both halves
                // at least the requested size. Example: 4000x3000 with a 1000x750 request gives
                // 2000 and 1500; factors 1 and 2 pass, 4 fails (500 < 1000), so 4 is returned and
                // the decode is 1000x750.
                var heightRatio = height / 2;
                var widthRatio = width / 2;

                // When only one requested dimension is positive, only that one bounds the loop;
                // when neither is, the factor stays 1.
                if (reqHeight > 0 && reqWidth > 0)
                {
                    while ((heightRatio / inSampleSize) >= reqHeight
                            && (widthRatio / inSampleSize >= reqWidth))
                    {
                        inSampleSize *= 2;
                    }
                }
                else if (reqHeight > 0 && !(reqWidth > 0))
                {
                    while ((heightRatio / inSampleSize >= reqHeight))
                    {
                        inSampleSize *= 2;
                    }
                }
                else if (!(reqHeight > 0) && reqWidth > 0)
                {
                    while ((widthRatio / inSampleSize >= reqWidth))
                    {
                        inSampleSize *= 2;
                    }
                }
            }

            return inSampleSize;
        }

        private static int GetRotation(System.IO.Stream photoSource)
        {
            try
            {
                photoSource.Position = 0;
                IReadOnlyList<MetadataExtractor.Directory> directories = ImageMetadataReader.ReadMetadata(photoSource);
                var directory = directories.OfType<ExifIfd0Directory>().FirstOrDefault();

                // EXIF orientations 6, 8 and 3 are the plain 90, 270 and 180 degree rotations. Any
                // other value, a missing tag or a read failure yields 0.
                switch(directory?.GetInt32(ExifDirectoryBase.TagOrientation))
                {
                    case 6:
                        return 90;
                    case 8:
                        return 270;
                    case 3:
                        return 180;
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
            finally
            {
                photoSource.Position = 0;
            }
        }

    }
}
