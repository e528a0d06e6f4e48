using System.Drawing;
using System.Resources;

namespace Elberix.Connector.UI.ApiConnector.Properties
{
	/// <summary>
	/// The API connector editor's images (Resources.resx; the art is missing, so each is a blank placeholder).
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager resources = new ResourceManager("Elberix.Connector.UI.ApiConnector.Properties.Resources", typeof(Resources).Assembly);

		private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

		public static Bitmap br_next => Get(nameof(br_next));
		public static Bitmap br_prev => Get(nameof(br_prev));
	}
}
