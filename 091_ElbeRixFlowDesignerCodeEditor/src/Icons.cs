/*
 * Exposes the code editor's named bitmaps from the embedded Icons resources. Each property looks
 * up the resource whose name equals the property's own, through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	/// <summary>
	/// The completion-list and variable icons (Icons.resx; the art is missing, so each is a blank
	/// placeholder).
	/// </summary>
	internal static class Icons
	{
		/// <summary>
		/// The base name must match the embedded resource's full name, or the first lookup throws
		/// MissingManifestResourceException.
		/// </summary>
		private static readonly ResourceManager resources = new ResourceManager("ElbeRix.Flow.Designer.CodeEditor.Icons", typeof(Icons).Assembly);

		/// <summary>
		/// A name with no resource gives null, and a resource that is not a bitmap makes the cast
		/// throw.
		/// </summary>
		private static Bitmap Get(string name) => (Bitmap)resources.GetObject(name);

		public static Bitmap flowscript => Get(nameof(flowscript));
		public static Bitmap function => Get(nameof(function));
		public static Bitmap keyword => Get(nameof(keyword));
		public static Bitmap member => Get(nameof(member));
		public static Bitmap module => Get(nameof(module));
		public static Bitmap obj => Get(nameof(obj));
		public static Bitmap pin => Get(nameof(pin));
		public static Bitmap record => Get(nameof(record));
		public static Bitmap recordset => Get(nameof(recordset));
		public static Bitmap recordset_1_row => Get(nameof(recordset_1_row));
		public static Bitmap type => Get(nameof(type));
		public static Bitmap variable => Get(nameof(variable));
	}
}
