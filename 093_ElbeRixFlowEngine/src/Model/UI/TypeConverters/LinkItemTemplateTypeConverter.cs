/*
 * Turns a LinkItemTemplate into JSON and back. It holds large text, small text and URI as
 * localized templates, a link type stored by enum name, and the common interaction item data that
 * InteractionItemTemplateAbstractConverter handles as the parent part. Both directions handle the
 * four own values first and the parent last, in the same sequence.
 */
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class LinkItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string LARGE_TEXT_PROPERTY_NAME = "l";
		private const string SMALL_TEXT_PROPERTY_NAME = "s";
		private const string URI_PROPERTY_NAME = "u";
		private const string TYPE_PROPERTY_NAME = "t";

		public async ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			reader.AssertVersionTag(VERSION);

			// Read properties.
			LocalizedTemplateString LargeText = await reader.ReadKnownObject<LocalizedTemplateString>(LARGE_TEXT_PROPERTY_NAME, context);
			// Small text and URI, like the large text above, are read as LocalizedTemplateString,
			// matching what ToJson writes under the same keys.
			LocalizedTemplateString SmallText = await reader.ReadKnownObject<LocalizedTemplateString>(SMALL_TEXT_PROPERTY_NAME, context);
			LocalizedTemplateString URI = await reader.ReadKnownObject<LocalizedTemplateString>(URI_PROPERTY_NAME, context);
			// The type is written by ToString, so the enum name is stored. Enum.Parse maps it back
			// and throws ArgumentException for a name that LinkType does not define, for example
			// one renamed after the data was written.
			LinkType linkType = (LinkType)Enum.Parse(typeof(LinkType), reader.ReadStringProperty(TYPE_PROPERTY_NAME));

			// Read parent.
			InteractionItemTemplateContainer interactionItemTemplateInfo = await reader
				.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			// Return container.
			return new LinkItemTemplate(
				new LinkItemTemplateContainer(
					LargeText,
					SmallText,
					URI,
					linkType,
					interactionItemTemplateInfo),
				context);
		}

		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type.
			LinkItemTemplate template = (LinkItemTemplate)canBeParsed;

			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write link large text.
			await writer.WriteKnownObjectAsync(
				LARGE_TEXT_PROPERTY_NAME,
				template.LargeText,
				context).ConfigureAwait(false);

			// Write link small text.
			await writer.WriteKnownObjectAsync(
				SMALL_TEXT_PROPERTY_NAME,
				template.SmallText,
				context).ConfigureAwait(false);

			// Write link URI.
			await writer.WriteKnownObjectAsync(
				URI_PROPERTY_NAME,
				template.URI,
				context).ConfigureAwait(false);

			// Write link type
			writer.WriteStringProperty(TYPE_PROPERTY_NAME, template.Type.ToString());

			// Write parent.
			await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(
					template,
					writer,
					context))
				.ConfigureAwait(false);
		}
	}
}
