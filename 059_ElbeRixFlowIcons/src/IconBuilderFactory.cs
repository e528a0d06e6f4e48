/*
 * Keeps one shared Svg2IconBuilder, built once from the main and streamline resource managers of a
 * ResourcesHelper, and passes workflow-item icon and composed icon requests to it unchanged.
 */
using System.Drawing;
using ElbeRix.Framework.Svg;

namespace ElbeRix.Flow.Icons
{
    public static class IconBuilderFactory
    {
        static ResourcesHelper ResHelper { get; }
        private static Svg2IconBuilder IconBuilder { get; }



        /// <summary>
        /// Runs once before first use; ResHelper is assigned first because the builder takes both
        /// of its managers.
        /// </summary>
        static IconBuilderFactory()
        {
            ResHelper = new ResourcesHelper();
            IconBuilder = new Svg2IconBuilder(ResHelper.MainIconsManager, ResHelper.StreamlineIconsManager);
        }

        public static Image GetWorkflowItemIcon(string imageString, Image emptyImage, int size)
        {
            return IconBuilder.GetWorkflowItemIcon(imageString, emptyImage, size);
        }

        public static Bitmap BuildIcon(string backgroundIcon, string streamlineIcon, string accesoryImage, string accesoryStreamImage, bool multiPart, int size)
        {
            return IconBuilder.BuildIcon(backgroundIcon, streamlineIcon, accesoryImage, accesoryStreamImage, multiPart, size);
        }
    }
}
