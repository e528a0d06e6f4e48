/*
 * Builds icon bitmaps from SVG resources held in two ResourceManagers, a main set and a streamline
 * set. GetDocument loads each name as an AccessorySvgDocument. If loading fails, it falls back to
 * the "empty" resource of the same manager. A main icon is drawn alone, or is combined with an
 * accessory through BuildIconFromParts. That method places both documents in a new SvgDocument,
 * sizes the accessory to half the icon and draws the result.
 */
using System.Drawing;
using System.Linq;
using System.Resources;
using Svg;
using ElbeRix.Framework.Svg.Extensions;

namespace ElbeRix.Framework.Svg
{
    public class Svg2IconBuilder
    {
        private ResourceManager StreamlineIconsManager { get; }
        private ResourceManager MainIconsManager { get; }

        public Svg2IconBuilder(ResourceManager mainIconsManager, ResourceManager streamlineIconsManager)
        {
            MainIconsManager = mainIconsManager;
            StreamlineIconsManager = streamlineIconsManager;
        }

        /// <summary>
        /// The string has the form "background-accessory". For example, "doc-check" gives doc plus
        /// check. "-check" gives the "empty" background plus check. "-" returns emptyImage, and any
        /// part after a second dash is ignored.
        /// </summary>
        public Image GetWorkflowItemIcon(string imageString, Image emptyImage, int size)
        {
            if (string.IsNullOrEmpty(imageString))
                return emptyImage;

            var backgroundImage = imageString.Split('-')[0];

            var accesoryImage = imageString.Contains('-') ? imageString.Split('-')[1] : string.Empty;

            if (string.IsNullOrEmpty(backgroundImage) && string.IsNullOrEmpty(accesoryImage))
                return emptyImage;

            if (string.IsNullOrEmpty(backgroundImage))
                backgroundImage = "empty";

            var image = GetDocument(backgroundImage, MainIconsManager);

            if (string.IsNullOrEmpty(accesoryImage)) return image.ToBitmap(size);

            var accessory = GetDocument(accesoryImage, MainIconsManager);
            // Both parts come from MainIconsManager; with size 32 the accessory gets X, Y, width
            // and height of 16.
            return BuildIconFromParts(image, accessory, size, size / 2);
        }

        public Bitmap BuildIcon(string backgroundIcon, string streamlineIcon, string accesoryImage, string accesoryStreamImage, bool multiPart, int size)
        {
            // A main-set name takes precedence over a streamline name. Null is returned only when
            // both names are null or empty.
            AccessorySvgDocument mainIcon = !string.IsNullOrEmpty(backgroundIcon) ? GetDocument(backgroundIcon, MainIconsManager) :
                !string.IsNullOrEmpty(streamlineIcon) ? GetDocument(streamlineIcon, StreamlineIconsManager) : null;
            if (mainIcon is null)
            {
                return null;
            }

            // When multiPart is false, both accessory names are ignored.
            if (!multiPart)
            {
                return mainIcon.ToBitmap(size);
            }

            var accessorySvg = !string.IsNullOrEmpty(accesoryImage) ? GetDocument(accesoryImage, MainIconsManager) :
                !string.IsNullOrEmpty(accesoryStreamImage) ? GetDocument(accesoryStreamImage, StreamlineIconsManager) : null;
            return accessorySvg is null ? mainIcon.ToBitmap(size) : BuildIconFromParts(mainIcon, accessorySvg, size, size / 2);
        }

        private static Bitmap BuildIconFromParts(SvgDocument mainIcon, SvgDocument accessoryIcon, int size, int smallIconSize)
        {
            var fragment = new SvgDocument();
            // The passed documents are modified in place and become children of the new fragment.
            mainIcon.Width = mainIcon.Height = new SvgUnit(SvgUnitType.Pixel, size);
            accessoryIcon.X = accessoryIcon.Y = new SvgUnit(SvgUnitType.Pixel, smallIconSize);
            accessoryIcon.Width = accessoryIcon.Height = new SvgUnit(SvgUnitType.Pixel, smallIconSize);
            accessoryIcon.ID = "accessoryIcon";

            fragment.Children.Add(mainIcon);
            fragment.Children.Add(accessoryIcon);
            // The fragment takes the main icon's full size, so the accessory's offset of half the
            // size is measured inside it.
            fragment.Height = fragment.Width = mainIcon.Height;
            return fragment.Draw();
        }

        /// <summary>
        /// A missing name yields null from GetObject, which SvgBytesAsSvgDocument turns into an
        /// exception. That exception is caught here like a parse failure, and the "empty" resource
        /// is loaded instead. If that load also throws, the exception propagates to the caller.
        /// </summary>
        private static AccessorySvgDocument GetDocument(string name, ResourceManager manager)
        {
            try
            {
                return ((byte[])manager.GetObject(name)).SvgBytesAsSvgDocument();
            }
            catch
            {
                return ((byte[])manager.GetObject("empty")).SvgBytesAsSvgDocument();
            }
        }




    }
}
