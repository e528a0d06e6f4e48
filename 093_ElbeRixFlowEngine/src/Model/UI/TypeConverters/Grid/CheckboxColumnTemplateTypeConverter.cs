/*
 * Converts a checkbox grid column to and from JSON by handing all of its fields to the input
 * column converter inside a parent section. It adds no properties and no version tag of its own,
 * so its JSON shape is whatever that converter reads and writes.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
	public class CheckboxColumnTemplateTypeConverter : IJsonTypeConverter
    {
		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
			var parent = await reader.ReadParentAsync<InputColumnTemplateContainer>(async () =>
			{
				var converter = new InputColumnTemplateAbstractConverter();
				return await converter.FromJson(reader, context);
			});
			// The checkbox column is built only from the parent container read above.
			return new CheckboxColumnTemplate(parent);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
			var computedColumnTemplate = (CheckboxColumnTemplate)canBeParsed;
			await writer.WriteParentAsync(async () =>
			{
				var converter = new InputColumnTemplateAbstractConverter();
				await converter.ToJson(computedColumnTemplate, writer, context);
			});
		}
	}
}
