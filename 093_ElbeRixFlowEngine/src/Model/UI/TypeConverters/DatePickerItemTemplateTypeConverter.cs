/*
 * Converts a date picker item template to and from JSON. The parent block from
 * InputInteractionItemTemplateAbstractConverter is written and read first, followed by the prompt,
 * the default value and the allow-empty flag. FromJson asserts version tag 1 before reading and
 * wraps the result in a DatePickerItemTemplateContainer.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
	public class DatePickerItemTemplateTypeConverter : IJsonTypeConverter
	{
		private const int VERSION = 1;
		private const string PROMPT = "p";
		private const string DEFAULT_VALUE = "dv";
		private const string ALLOW_EMPTY = "ae";

		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			// Only tag 1 passes this check, and there is no branch for any other layout.
			reader.AssertVersionTag(VERSION);

			var parent = await reader.ReadParentAsync(()=> new InputInteractionItemTemplateAbstractConverter().FromJson(reader,context));
			var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT, context);
			// The default value is a plain TemplateString, unlike the prompt, which is localized.
			var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE, context);
			bool allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY);

			return new DatePickerItemTemplate(
				new DatePickerItemTemplateContainer(
					prompt,
					defaultValue,
					allowEmpty,
					parent
					), context);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			DatePickerItemTemplate datePickerItemTemplate = (DatePickerItemTemplate)canBeParsed;
			writer.WriteVersionTag(1);
			await writer.WriteParentAsync(()=> new InputInteractionItemTemplateAbstractConverter().ToJson(datePickerItemTemplate,writer,context));
			await writer.WriteKnownObjectAsync(PROMPT, datePickerItemTemplate.Prompt,context);
			await writer.WriteKnownObjectAsync(DEFAULT_VALUE, datePickerItemTemplate.DefaultValue,context);
			writer.WriteBoolProperty(ALLOW_EMPTY, datePickerItemTemplate.AllowEmpty);
		}
	}
}
