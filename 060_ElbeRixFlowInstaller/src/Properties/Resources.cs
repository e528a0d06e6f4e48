using System.Drawing;
using System.Resources;

namespace ElbeRix.Flow.Installer.Properties
{
    /// <summary>
    /// The installer's images (Resources.resx; the art is missing: yes and no are a green and a red square, the menu button
    /// three bars, the others blank).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resources = new ResourceManager("ElbeRix.Flow.Installer.Properties.Resources", typeof(Resources).Assembly);

        private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

        public static Bitmap left_background => Get(nameof(left_background));
        public static Bitmap menu_button => Get(nameof(menu_button));
        public static Bitmap no => Get(nameof(no));
        public static Bitmap yes => Get(nameof(yes));
    }
}
