/*
 * Turns an ImageViewerItemTemplate into JSON and back. It holds one localized URI template under
 * key u, plus the common interaction item data that InteractionItemTemplateAbstractConverter reads
 * and writes as the parent part, after the URI in both directions.
 */
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ImageViewerItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string URI_PROPERTY_NAME = "u";

		public async ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			// Only version 1 is accepted; there is no fallback for other tags.
			reader.AssertVersionTag(VERSION);

			// Read properties.
			LocalizedTemplateString URI = await reader.ReadKnownObject<LocalizedTemplateString>(URI_PROPERTY_NAME, context);

			// Read parent.
			InteractionItemTemplateContainer interactionItemTemplateInfo = await reader
				.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			// Return container.
			return new ImageViewerItemTemplate(
				new ImageViewerItemTemplateContainer(
					URI,
					interactionItemTemplateInfo),
				context);
		}

		/// <summary>
		/// Writes the version, then the URI, then the parent, the same order FromJson reads them.
		/// </summary>
		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type.
			ImageViewerItemTemplate template = (ImageViewerItemTemplate)canBeParsed;

			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write link URI.
			await writer.WriteKnownObjectAsync(
				URI_PROPERTY_NAME,
				template.URI,
				context).ConfigureAwait(false);

			// Write parent.
			await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(
					template,
					writer,
					context))
				.ConfigureAwait(false);
		}
	}
}
