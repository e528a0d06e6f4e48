/*
 * Models a header item that shows one localized text. At creation time the text template is
 * resolved against the trinket space for the requested language, and the result is handed to a
 * runtime HeaderItem. Pack stores the packed text template in a PackedHeaderItemTemplate whose
 * parent holds the base interaction-item data, and the decoding constructor unpacks both from that
 * same layout.
 */
using System;
using Framework;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.ParameterException;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using Framework = ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using NC = ElbeRix.Flow.Engine.Runtime.UI;
using TypeNameMapping = ElbeRix.Framework.Plugin.TypeNameMapping;


namespace ElbeRix.Flow.Engine.Model.UI
{
	#region public class HeaderItemTemplate

	public class HeaderItemTemplate : InteractionItemTemplate, ICanBePacked
	{
		#region Properties

		public LocalizedTemplateString TextTemplate { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Each new header gets a freshly generated identity, so two headers built with the same
		/// text are still distinct items.
		/// </summary>
		public HeaderItemTemplate(LocalizedTemplateString textTemplate)
			:base(identity: Guid.NewGuid())
		{
			TextTemplate = textTemplate;
		}

		#endregion
		#region Methods
		internal override InteractionItem Create (ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			// The text is resolved again on every Create, so each header reflects the trinket
			// values of that moment.
			return new HeaderItem (TextTemplate.ResolveToString (trinkets, languageCode), this);
		}
		#region Packing / Unpacking

		#region Implementation of ICanBePacked

		public PackingContainer Pack (PackingContext packingContext)
		{
			var packed = new PackedHeaderItemTemplate
			             	{
			             		TextTemplate = Packer.Pack(TextTemplate, packingContext),
						};

			return packed.WithParent(base.Pack(packingContext));
		}

		#endregion

		#region Decoding

		public HeaderItemTemplate (PackedHeaderItemTemplate packed, PackingContext context)
			: base((PackedInteractionItemTemplate)packed.Parent)
		{
			TextTemplate = Unpacker.Unpack<LocalizedTemplateString> (packed.TextTemplate, context);
		}

		#endregion

		#endregion

		#endregion
	}



	#endregion
}
