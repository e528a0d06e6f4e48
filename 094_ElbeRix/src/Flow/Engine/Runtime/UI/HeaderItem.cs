/*
 * Interaction item that only shows a fixed text; packing stores that text with the base item's
 * packed data, and the packed constructor restores it.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class HeaderItem : InteractionItem, ICanBePacked
	{
		private string _text;

		public HeaderItem(string text, HeaderItemTemplate template)
			: base(template)
		{
			this.Text = text;
		}

		public string Text { get => _text; private set => _text = value; }

		#region ICanBePacked

		public PackingContainer Pack(PackingContext packingContext)
		{
			// The base packed container is attached as the parent so the packed constructor can
			// rebuild the base state from packed.Parent.
			return new PackedHeaderItem { Text = this.Text }.WithParent(base.Pack(packingContext));
		}

		public HeaderItem(PackedHeaderItem packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			this.Text = packed.Text;
		}

		#endregion
	}
}
