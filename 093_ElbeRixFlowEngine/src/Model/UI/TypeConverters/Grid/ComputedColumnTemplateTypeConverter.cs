/*
 * Converts a computed grid column to and from JSON. ToJson always writes version 2: a parent
 * section from the grid column converter, then the value template, the scannable flag and the
 * dependency column ids as strings. FromJson reads the version tag first and passes control to a
 * reader for version 1, which has no scannable flag, or to one for version 2.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
    public class ComputedColumnTemplateTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version written by ToJson. FromJson still accepts both 1 and 2, so raising this value
        /// needs a matching new case and reader.
        /// </summary>
        const int VERSION = 2;
        const string DEPENDENCY_COLUMN_IDENTITIES = "dci";
        const string VALUE_TEMPLATE = "vt";
        const string SCANNABLE = "sc";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
	        var version = reader.ReadVersionTag();
	        switch (version)
	        {
		        case 1: return await FromJsonV1(reader, context);
		        case 2: return await FromJsonV2(reader, context);
		        // Any other tag, for example 3, throws instead of guessing a layout.
		        default:
			        throw new ProgrammerSanityException("Version has not been implemented");
	        }
        }

        private async ValueTask<ComputedColumnTemplate> FromJsonV1(IJsonReader reader, PackingContext context)
        {
			var parent = await reader.ReadParentAsync<GridColumnTemplateContainer>(async () =>
			{
				var converter = new GridColumnTemplateAbstractConverter();
				return await converter.FromJson(reader, context);
			});
			var valueTemplate = await reader.ReadKnownObject<TemplateString>(VALUE_TEMPLATE, context);
			var dependencyColumnIdentities = reader.ReadStringArrayProperty(DEPENDENCY_COLUMN_IDENTITIES);
			// Version 1 data has no scannable field, so it is built with false. Guid.Parse runs
			// lazily through Select, so a malformed id throws FormatException when the sequence is
			// enumerated, not at this line.
			return new ComputedColumnTemplate(valueTemplate,
				dependencyColumnIdentities.Select(Guid.Parse), false, parent);
		}

		private async ValueTask<ComputedColumnTemplate> FromJsonV2(IJsonReader reader, PackingContext context)
        {
			var parent = await reader.ReadParentAsync<GridColumnTemplateContainer>(async () =>
			{
				var converter = new GridColumnTemplateAbstractConverter();
				return await converter.FromJson(reader, context);
			});
			var valueTemplate = await reader.ReadKnownObject<TemplateString>(VALUE_TEMPLATE, context);
			// Read between the value template and the dependency ids, the same sequence in which
			// ToJson writes them.
			var scannable = reader.ReadBoolProperty(SCANNABLE);
			var dependencyColumnIdentities = reader.ReadStringArrayProperty(DEPENDENCY_COLUMN_IDENTITIES);
			return new ComputedColumnTemplate(valueTemplate,
				dependencyColumnIdentities.Select(Guid.Parse), scannable, parent);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var computedColumnTemplate = (ComputedColumnTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
			await writer.WriteParentAsync(async () =>
			{
				var converter = new GridColumnTemplateAbstractConverter();
				await converter.ToJson(computedColumnTemplate, writer, context);
			});
			await writer.WriteKnownObjectAsync(VALUE_TEMPLATE, computedColumnTemplate.ValueTemplate, context);
			writer.WriteBoolProperty(SCANNABLE, computedColumnTemplate.Scannable);
            // Ids are written with Guid.ToString, whose default hyphenated form Guid.Parse in both
            // readers accepts.
            writer.WriteStringArrayProperty(DEPENDENCY_COLUMN_IDENTITIES, computedColumnTemplate.DependencyColumnIdentities.
                Select(i => i.ToString()).ToArray());
        }
    }
}
