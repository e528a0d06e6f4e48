using System.Drawing;
using System.Resources;

namespace Elberix.Connector.UI.Database.Properties
{
	/// <summary>
	/// The database command editor's images (Resources.resx; the art is missing, so each is a blank placeholder).
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager resources = new ResourceManager("Elberix.Connector.UI.Database.Properties.Resources", typeof(Resources).Assembly);

		private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

		public static Bitmap br_next => Get(nameof(br_next));
		public static Bitmap br_prev => Get(nameof(br_prev));
		public static Bitmap delete => Get(nameof(delete));
		public static Bitmap wand => Get(nameof(wand));
	}
}
