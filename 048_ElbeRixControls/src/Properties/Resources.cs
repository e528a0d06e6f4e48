using System.Drawing;
using System.Resources;

namespace ElbeRix.Controls.Properties
{
	/// <summary>
	/// The controls' images (Resources.resx; the art is missing, so each is a blank placeholder).
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager resources = new ResourceManager("ElbeRix.Controls.Properties.Resources", typeof(Resources).Assembly);

		private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

		public static Bitmap minus => Get(nameof(minus));
		public static Bitmap pin_black_down_16x16 => Get(nameof(pin_black_down_16x16));
		public static Bitmap pin_black_left_16x16 => Get(nameof(pin_black_left_16x16));
		public static Bitmap plus => Get(nameof(plus));
		public static Bitmap x => Get(nameof(x));
	}
}
