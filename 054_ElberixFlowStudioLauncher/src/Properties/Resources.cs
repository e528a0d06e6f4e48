/*
 * Looks up the launcher's images and icon by name in the assembly's embedded Properties.Resources
 * resource set, fetching and casting anew on every property read.
 */
using System.Drawing;
using System.Resources;

namespace Elberix.Flow.Studio.Launcher.Properties
{
    /// <summary>
    /// The launcher's images (Resources.resx; the art is missing, so each is a blank placeholder).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name has to match the name of the embedded resource, or the first lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resources = new ResourceManager("Elberix.Flow.Studio.Launcher.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// A name that is not in the set returns null; an object of another type makes the cast
        /// throw.
        /// </summary>
        private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

        public static Bitmap background_2248x1741 => Get(nameof(background_2248x1741));
        public static Bitmap flow_logo => Get(nameof(flow_logo));
        public static Bitmap inbox_filter_starred_active => Get(nameof(inbox_filter_starred_active));
        public static Bitmap inbox_filter_starred_pressed => Get(nameof(inbox_filter_starred_pressed));
        public static Bitmap user1 => Get(nameof(user1));
        public static Icon Flow => (Icon)resources.GetObject(nameof(Flow));
    }
}
