/*
 * Parses SVG bytes into an SvgDocument, which the bitmap overloads pass to
 * SvgDocumentExtensions.ToBitmap at the requested size.
 */
using System;
using System.Drawing;
using System.IO;
using Svg;

namespace ElbeRix.Framework.Svg.Extensions
{
    public static class SvgByteArrayExtenions
    {
        /// <summary>
        /// Square shortcut: the one size is used for width and height, so 32 gives 32 by 32.
        /// </summary>
        public static Bitmap SvgBytesAsBitmap(this byte[] data, int size)
            => SvgBytesAsBitmap(data, size, size);

        public static Bitmap SvgBytesAsBitmap(this byte[] data, int width, int height)
            => SvgDocumentExtensions.ToBitmap(data.SvgBytesAsSvgDocument(), width, height);

        public static SvgDocument SvgBytesAsSvgDocument(this byte[] data)
        {
            // Null input throws a plain Exception before any stream is created.
            if (data == null)
            {
                throw new Exception("Unable to convert null svg byte array to bitmap");
            }

            return SvgDocument.Open<SvgDocument>(new MemoryStream(data));
        }
    }
}
