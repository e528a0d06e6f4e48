/*
 * Rotates or flips a GDI+ image in place as its orientation property says, optionally resets that
 * property, and returns the transform it applied.
 */
using System.Drawing;
using System.Linq;

namespace ElbeRix.Portal.Misc
{
    public static class ImageHelper
    {
        private const int OrientationId = 0x0112;

        /// <summary>
        /// Turns the image upright as its EXIF orientation tells; with updateExifData the tag then says
        /// upright (1). An image without the tag is left as it is.
        /// </summary>
        public static RotateFlipType RotateImageByExifOrientationData(Image image, bool updateExifData)
        {
            if (!image.PropertyIdList.Contains(OrientationId))
                return RotateFlipType.RotateNoneFlipNone;

            var property = image.GetPropertyItem(OrientationId);
            RotateFlipType rotateFlip;
            // Only the first byte of the property value is read; for example 6 gives
            // Rotate90FlipNone, a quarter turn clockwise.
            switch (property.Value[0])
            {
                case 2: rotateFlip = RotateFlipType.RotateNoneFlipX; break;
                case 3: rotateFlip = RotateFlipType.Rotate180FlipNone; break;
                case 4: rotateFlip = RotateFlipType.Rotate180FlipX; break;
                case 5: rotateFlip = RotateFlipType.Rotate90FlipX; break;
                case 6: rotateFlip = RotateFlipType.Rotate90FlipNone; break;
                case 7: rotateFlip = RotateFlipType.Rotate270FlipX; break;
                case 8: rotateFlip = RotateFlipType.Rotate270FlipNone; break;
                // 1 and any unlisted value need no change, so the image is not rotated and the
                // property is not rewritten.
                default: rotateFlip = RotateFlipType.RotateNoneFlipNone; break;
            }

            if (rotateFlip != RotateFlipType.RotateNoneFlipNone)
            {
                image.RotateFlip(rotateFlip);
                if (updateExifData)
                {
                    property.Value = new byte[] { 1, 0 };
                    // Assigning property.Value changes only this PropertyItem; SetPropertyItem
                    // stores it back on the image.
                    image.SetPropertyItem(property);
                }
            }
            // RotateNoneFlipNone here means nothing on the image changed.
            return rotateFlip;
        }
    }
}
