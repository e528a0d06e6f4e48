/*
 * Turns an ImageSelectionItemTemplate into JSON and back. FromJson checks the version tag, then
 * reads the source variable, the multi-select flag and four template strings. It then has
 * InputInteractionItemTemplateAbstractConverter read the inherited part and builds an
 * ImageSelectionItemTemplateContainer from all of it. ToJson writes the same values in the same
 * sequence and ends by handing the inherited part to that same parent converter, so the two
 * methods must be changed together.
 */
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ImageSelectionItemTemplateTypeConverter : IJsonTypeConverter
	{
		/// <summary>
		/// FromJson asserts exactly this tag and has no branch for older layouts, unlike the
		/// abstract converters further down.
		/// </summary>
		private const int VERSION = 1;

		/// <summary>
		/// Property keys shared by FromJson and ToJson; changing one breaks reading of data already
		/// written under the old key.
		/// </summary>
		private const string ITEM_DEFAULT_EXPRESSION_NAME = "d";
		private const string IMAGE_SELECTION_SOURCE_NAME = "i";
		private const string ITEM_IMAGE_SOURCE_TEMPLATE_NAME = "t";
		private const string ITEM_TEXT_TEMPLATE_NAME = "it";
		private const string ITEM_MULTI_SELECT_NAME = "m";
		private const string ITEM_PROMPT_NAME = "p";

		public async ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			// The version check comes before any property read. The source variable after it was
			// written by ToTypeAndPathString and is parsed back with ParseWithType, so those two
			// formats must stay in step.
			reader.AssertVersionTag(VERSION);

			// Read properties.
			VariableUsage source = VariableUsage.ParseWithType(reader.ReadStringProperty(IMAGE_SELECTION_SOURCE_NAME));
			bool multiSelect = reader.ReadBoolProperty(ITEM_MULTI_SELECT_NAME);
			LocalizedTemplateString itemTextTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(
				ITEM_TEXT_TEMPLATE_NAME,
				context);
			// Image source and default expression are read as plain TemplateString, while item
			// text and prompt are LocalizedTemplateString; each requested type has to match the
			// object ToJson wrote under that key.
			TemplateString itemTemplate = await reader.ReadKnownObject<TemplateString>(
				ITEM_IMAGE_SOURCE_TEMPLATE_NAME,
				context);
			TemplateString itemDefaultExp = await reader.ReadKnownObject<TemplateString>(
				ITEM_DEFAULT_EXPRESSION_NAME,
				context);
			LocalizedTemplateString prompt = await reader.ReadKnownObject<LocalizedTemplateString>(
				ITEM_PROMPT_NAME,
				context);

			// Read parent.
			InputInteractionItemTemplateContainer inputInteractionItemTemplateContainer = await reader
				.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(
					reader,
					context))
				.ConfigureAwait(false);

			// Create container.
			ImageSelectionItemTemplateContainer container = new ImageSelectionItemTemplateContainer(
					source,
					multiSelect,
					itemTextTemplate,
					itemTemplate,
					itemDefaultExp,
					prompt,
					inputInteractionItemTemplateContainer);

			// Return resolved container.
			return new ImageSelectionItemTemplate(container, context);
		}

		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type, before
			// anything is written.
			ImageSelectionItemTemplate template = (ImageSelectionItemTemplate)canBeParsed;

			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write variable name.
			writer.WriteStringProperty(
				IMAGE_SELECTION_SOURCE_NAME,
				template.Source.ToTypeAndPathString());
			
			// Write multiselect property.
			writer.WriteBoolProperty(
				ITEM_MULTI_SELECT_NAME,
				template.MultiSelect);

			// Write item template.
			await writer
				.WriteKnownObjectAsync(
					ITEM_TEXT_TEMPLATE_NAME,
					template.ItemTextTemplate,
					context)
				.ConfigureAwait(false);

			// Write image source template.
			await writer
				.WriteKnownObjectAsync(
					ITEM_IMAGE_SOURCE_TEMPLATE_NAME,
					template.ImageSourceTemplate,
					context)
				.ConfigureAwait(false);
			
			// Write default expression.
			await writer
				.WriteKnownObjectAsync(
					ITEM_DEFAULT_EXPRESSION_NAME,
					template.DefaultSelectionExpression,
					context)
				.ConfigureAwait(false);

			// Write prompt.
			await writer
				.WriteKnownObjectAsync(
					ITEM_PROMPT_NAME,
					template.Prompt,
					context)
				.ConfigureAwait(false);

			// Write parent.
			await writer.WriteParentAsync(() => new InputInteractionItemTemplateAbstractConverter().ToJson(
					template,
					writer,
					context))
				.ConfigureAwait(false);
		}
	}
}
