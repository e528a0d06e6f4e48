/*
 * Exposes the assembly's embedded images as static Bitmap properties, each looked up by its own
 * name through one shared ResourceManager. Every property read goes back to that manager, so each
 * caller gets whatever object the manager returns for that name at the time of the read.
 */
using System.Drawing;
using System.Resources;

namespace Elberix.Connector.UI.TaskConfiguration.Properties
{
	/// <summary>
	/// The task editors' images (Resources.resx; the art is missing, so each is a blank placeholder).
	/// Public: the editors (077, 079) use them too.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// The base name must match the embedded resources' name, namespace plus Resources; if it
		/// does not, each lookup throws MissingManifestResourceException.
		/// </summary>
		private static readonly ResourceManager resources = new ResourceManager("Elberix.Connector.UI.TaskConfiguration.Properties.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// The result is cast straight to Bitmap: a name with no entry gives null, and an entry of
		/// another type throws InvalidCastException.
		/// </summary>
		private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

		/// <summary>
		/// nameof keeps each key equal to its property name, so renaming a property also renames
		/// the key it looks up.
		/// </summary>
		public static Bitmap application_view_columns => Get(nameof(application_view_columns));
		public static Bitmap bullet_blue => Get(nameof(bullet_blue));
		public static Bitmap error => Get(nameof(error));
		public static Bitmap Event_16x => Get(nameof(Event_16x));
		public static Bitmap Folder_16x => Get(nameof(Folder_16x));
		public static Bitmap FolderError_16x => Get(nameof(FolderError_16x));
		public static Bitmap Letter_C => Get(nameof(Letter_C));
		public static Bitmap Letter_E => Get(nameof(Letter_E));
		public static Bitmap Letter_I => Get(nameof(Letter_I));
		public static Bitmap Letter_N => Get(nameof(Letter_N));
		public static Bitmap Letter_R => Get(nameof(Letter_R));
		public static Bitmap Letter_V => Get(nameof(Letter_V));
		public static Bitmap method => Get(nameof(method));
		public static Bitmap novariable => Get(nameof(novariable));
		public static Bitmap record => Get(nameof(record));
		public static Bitmap text_smallcaps => Get(nameof(text_smallcaps));
	}
}
