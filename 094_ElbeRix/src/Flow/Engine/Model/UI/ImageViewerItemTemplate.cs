/*
 * Models an item that displays one image whose location is a localized template, resolved for the
 * requested language when the runtime ImageViewerItem is created. Pack nests the packed URI under
 * the base interaction-item data, and the decoding constructor reads them back in that order.
 */
using System;
using Framework;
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
	public class ImageViewerItemTemplate : InteractionItemTemplate , ICanBePacked
	{
		public LocalizedTemplateString URI { get; private set; }


		public ImageViewerItemTemplate(LocalizedTemplateString uri)
			: base(identity: Guid.NewGuid())
		{
			URI = uri;
		}

		internal override InteractionItem Create (ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			return new ImageViewerItem(URI.ResolveToString(trinkets, languageCode), this);
		}

		#region Implementation of ICanBePacked

		public PackingContainer Pack (PackingContext packingContext)
		{
			var packed = new PackedImageViewerItemTemplate
			             	{
			             		URI = Packer.Pack(URI, packingContext),
			             	};

			return packed.WithParent (base.Pack (packingContext));
		}

		#endregion

		#region Decoding

		public ImageViewerItemTemplate(PackedImageViewerItemTemplate packed, PackingContext context)
			: base((PackedInteractionItemTemplate)packed.Parent)
		{
			URI = Unpacker.Unpack<LocalizedTemplateString>(packed.URI, context);
		}

		#endregion
	}
}
