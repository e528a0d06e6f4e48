/*
 * Parses raw SVG bytes into an AccessorySvgDocument and renders it to a Bitmap, either square or
 * at a given width and height. A null array is rejected with a plain Exception before any parsing.
 */
using System;
using System.Drawing;
using System.IO;
using Svg;

namespace ElbeRix.Framework.Svg.Extensions
{
    public static class SvgByteArrayExtensions
    {
        public static Bitmap SvgBytesAsBitmap(this byte[] data, int size)
        {
            return SvgBytesAsBitmap(data, size, size);
        }

        public static Bitmap SvgBytesAsBitmap(this byte[] data, int width, int height)
        {
            // Parsing and rendering are chained, so the document's size is set by ToBitmap before
            // drawing.
            return SvgBytesAsSvgDocument(data).ToBitmap(width, height);
        }

        public static AccessorySvgDocument SvgBytesAsSvgDocument(this byte[] data)
        {
            if (data == null)
            {
                throw new Exception("Unable to convert null svg byte array to bitmap");
            }

            // Open<T> builds the result as AccessorySvgDocument, so it carries the X/Y overrides.
            return SvgDocument.Open<AccessorySvgDocument>(new MemoryStream(data));
        }
    }
}
