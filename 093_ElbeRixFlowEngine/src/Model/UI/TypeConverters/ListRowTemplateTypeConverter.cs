/*
 * Turns a ListRowTemplate into JSON and back as five template values: large text, small text, item
 * style, group expression and hyperlink expression. Unlike the item converters, it has no parent
 * part, and FromJson passes the values straight to the ListRowTemplate constructor.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class ListRowTemplateTypeConverter : IJsonTypeConverter
	{
		private const string LARGE_TEXT_TEMPLATE_NAME = "l";
		private const string SMALL_TEXT_TEMPLATE_NAME = "s";
		private const string ITEM_STYLE_TEMPLATE_NAME = "i";
		private const string GROUP_EXPRESSION_NAME = "g";
		private const string HYPERLINK_EXPRESSION_NAME = "h";
		/// <summary>
		/// FromJson asserts exactly this version and has no branch for other layouts.
		/// </summary>
		private const int VERSION = 1;

		public async ValueTask<ITypeConvertable> FromJson(
			IJsonReader reader,
			PackingContext context)
		{
			reader.AssertVersionTag(VERSION);

			// Read properties.
			LocalizedTemplateString lt = await reader.ReadKnownObject<LocalizedTemplateString>(LARGE_TEXT_TEMPLATE_NAME, context);
			LocalizedTemplateString st = await reader.ReadKnownObject<LocalizedTemplateString>(SMALL_TEXT_TEMPLATE_NAME, context);
			// Item style and group expression are plain TemplateString, while the two texts and
			// the hyperlink are LocalizedTemplateString; each type must match what ToJson wrote
			// under that key.
			TemplateString ist = await reader.ReadKnownObject<TemplateString>(ITEM_STYLE_TEMPLATE_NAME, context);
			TemplateString gt = await reader.ReadKnownObject<TemplateString>(GROUP_EXPRESSION_NAME, context);
			LocalizedTemplateString ht = await reader.ReadKnownObject<LocalizedTemplateString>(HYPERLINK_EXPRESSION_NAME, context);
			// Arguments are positional in the order large text, small text, item style, group,
			// hyperlink; swapping two of the same type would still compile but mix up the fields.
			return new ListRowTemplate(lt, st, ist, gt, ht);
		}

		public async ValueTask ToJson(
			ITypeConvertable canBeParsed,
			IJsonWriter writer,
			PackingContext context)
		{
			// The direct cast throws InvalidCastException for any other convertible type.
			ListRowTemplate template = (ListRowTemplate)canBeParsed;

			// Write version tag.
			writer.WriteVersionTag(VERSION);

			// Write Large text template
			await writer.WriteKnownObjectAsync(
				LARGE_TEXT_TEMPLATE_NAME,
				template.LargeTextTemplate,
				context).ConfigureAwait(false);

			// Write Small text template
			await writer.WriteKnownObjectAsync(
				SMALL_TEXT_TEMPLATE_NAME,
				template.SmallTextTemplate,
				context).ConfigureAwait(false);

			// Write Item style template
			await writer.WriteKnownObjectAsync(
				ITEM_STYLE_TEMPLATE_NAME,
				template.ItemStyleTemplate,
				context).ConfigureAwait(false);

			// Write group expression
			await writer.WriteKnownObjectAsync(
				GROUP_EXPRESSION_NAME,
				template.GroupExpression,
				context).ConfigureAwait(false);

			// Write hyperlink expression
			await writer.WriteKnownObjectAsync(
				HYPERLINK_EXPRESSION_NAME,
				template.HyperlinkExpression,
				context).ConfigureAwait(false);
		}
	}
}
