/*
 * Describes a link shown as an interaction item: a large text, a small text and a URI, each a
 * localized template, plus a LinkType. Create resolves the three texts for one language against
 * the trinket space to build a LinkItem. Pack and the matching constructor convert to and from
 * PackedLinkItemTemplate, which stores the type by its enum name.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Extensions;
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI {
	public class LinkItemTemplate : InteractionItemTemplate, ICanBePacked {
		#region Properties
		public LocalizedTemplateString LargeText { get; private set; }
		public LocalizedTemplateString SmallText { get; private set; }
		public LocalizedTemplateString URI { get; private set; }
		public Runtime.UI.LinkType Type { get; private set; }
		#endregion

		#region Constructors
		public LinkItemTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, LocalizedTemplateString uri, string type) : base (Guid.NewGuid())
		{
			LargeText = largeText;
			SmallText = smallText;
			URI = uri;
			// Enum.Parse is case-sensitive here and throws ArgumentException when type names no
			// LinkType member, so a bad value fails when the template is built rather than in
			// Create.
			Type = (Runtime.UI.LinkType)Enum.Parse(typeof(Runtime.UI.LinkType), type);
		}
		#endregion

		#region IInteractionItemTemplate Members
		internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			return new LinkItem(this, LargeText.ResolveToString(trinkets, languageCode), SmallText.ResolveToString(trinkets, languageCode), URI.ResolveToString(trinkets, languageCode));
		}
		#endregion

		#region Packing
		public PackingContainer Pack(PackingContext packingContext) {
			return new PackedLinkItemTemplate() {
				LargeText = packingContext.Pack(LargeText),
				SmallText = packingContext.Pack(SmallText),
				URI = packingContext.Pack(URI),
				Type = Type.ToString(),
			}.WithParent(base.Pack(packingContext));
		}
		public LinkItemTemplate(PackedLinkItemTemplate packed, PackingContext context) : base(packed.Parent) {
			LargeText = Unpacker.Unpack<LocalizedTemplateString>(packed.LargeText, context);
			SmallText = Unpacker.Unpack<LocalizedTemplateString>(packed.SmallText, context);
			URI = Unpacker.Unpack<LocalizedTemplateString>(packed.URI, context);
			// This mirrors Type.ToString() in Pack, so the packed data holds the member name
			// rather than the number.
			Type = (Runtime.UI.LinkType)Enum.Parse(typeof(Runtime.UI.LinkType), (string)packed.Type);
		}
		#endregion
	}
}
