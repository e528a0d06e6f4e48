/*
 * Renders an SvgDocument to a Bitmap after overwriting its Width and Height with pixel units; the
 * one-size overload draws a square.
 */
using System;
using System.Drawing;
using Svg;

namespace ElbeRix.Framework.Svg.Extensions
{
    public static class SvgDocumentExtensions
    {
        public static Bitmap ToBitmap(this SvgDocument document, int size)
        {
            return document.ToBitmap(size, size);
        }

        public static Bitmap ToBitmap(this SvgDocument document, int width, int height)
        {
            if (document == null)
            {
                throw new Exception("Unable to convert null svg document to bitmap");
            }

            // These assignments stay on the caller's document after the call returns, so a later
            // render reuses the new size.
            document.Width = new SvgUnit(SvgUnitType.Pixel, width);
            document.Height = new SvgUnit(SvgUnitType.Pixel, height);
            return document.Draw();
        }
    }
}
