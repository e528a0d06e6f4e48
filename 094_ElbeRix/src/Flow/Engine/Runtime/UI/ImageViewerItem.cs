/*
 * Interaction item that shows an image from a stored URI; packing saves only the URI alongside the
 * base item's packed data, and the packed constructor restores it.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class ImageViewerItem : InteractionItem, ICanBePacked
	{
		private string _uri;

		public ImageViewerItem(string uri, ImageViewerItemTemplate template)
			: base(template)
		{
			this.URI = uri;
		}

		public string URI { get => _uri; private set => _uri = value; }

		#region ICanBePacked

		public PackingContainer Pack(PackingContext packingContext)
		{
			// The base container becomes the parent so the packed constructor can restore base
			// state from packed.Parent.
			return new PackedImageViewerItem { URI = this.URI }.WithParent(base.Pack(packingContext));
		}

		public ImageViewerItem(PackedImageViewerItem packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			this.URI = packed.URI;
		}

		#endregion
	}
}
