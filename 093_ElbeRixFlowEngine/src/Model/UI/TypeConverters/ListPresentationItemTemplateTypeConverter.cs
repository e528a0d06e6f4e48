/*
 * Turns a ListPresentationItemTemplate into JSON and back. It holds a localized prompt, a
 * ListRowTemplate describing each row, the source variable of the list, and the common interaction
 * item data, which InteractionItemTemplateAbstractConverter handles as the parent part. Reading
 * and writing follow the same order, with the parent last.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ListPresentationItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string PROMPT_PROPERTY_NAME = "p";
		private const string ROW_TEMPLATE_PROPERTY_NAME = "r";
		private const string SOURCE_PROPERTY_NAME = "s";

		public async ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			// Only version 1 is accepted; there is no branch for other layouts.
			reader.AssertVersionTag(VERSION);

			// Read properties.
			LocalizedTemplateString Prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
			// The row template is read as a known object of type ListRowTemplate, the type
			// ListRowTemplateTypeConverter in this document builds and writes.
			ListRowTemplate template = await reader.ReadKnownObject<ListRowTemplate>(ROW_TEMPLATE_PROPERTY_NAME, context);
			// The source comes from the string written by ToTypeAndPathString, so ParseWithType
			// must understand that same format.
			VariableUsage source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));

			// Read parent.
			InteractionItemTemplateContainer interactionItemTemplateInfo = await reader
				.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			// Return container.
			return new ListPresentationItemTemplate(
				new ListPresentationItemTemplateContainer(
					Prompt,
					template,
					source,
					interactionItemTemplateInfo),
				context);
		}

		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type.
			ListPresentationItemTemplate template = (ListPresentationItemTemplate)canBeParsed;

			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write prompt
			await writer.WriteKnownObjectAsync(
				PROMPT_PROPERTY_NAME,
				template.Prompt,
				context).ConfigureAwait(false);

			// Write template
			await writer.WriteKnownObjectAsync(
				ROW_TEMPLATE_PROPERTY_NAME,
				template.RowTemplate,
				context).ConfigureAwait(false);

			// Write source
			writer.WriteStringProperty(
				SOURCE_PROPERTY_NAME,
				template.Source.ToTypeAndPathString());

			// Write parent.
			await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(
					template,
					writer,
					context))
				.ConfigureAwait(false);
		}
	}
}
