/*
 * Converts a table step to and from JSON. The object holds a version tag, the TableTrinket under t
 * and the variable name under v, followed by the single-connection step fields as a nested parent
 * block handled by SingleConnectionStepAbstractConverter. Reading wraps these values in a
 * TableStepContainer, which the TableStep constructor consumes together with the context.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			t: TableTrinket,
    // 			v: VariableName,
    // 			t1:
    // 			{
    // 				before-value for v1 SingleConnection irrelevant
    // 			}
    // 		}
    public class TableStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TRINKET_NAME = "t";
        private const string VARIABLE_NAME_NAME = "v";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The table is a nested object with its own registered converter, so it is awaited
            // rather than read as a plain property.
            var table = await reader.ReadKnownObject<TableTrinket>(TRINKET_NAME, context);
            var variableName = reader.ReadStringProperty(VARIABLE_NAME_NAME);
            var baseStep = await reader.ReadParentAsync(()
                => new SingleConnectionStepAbstractConverter().FromJson(reader, context));

            var container = new TableStepContainer(table, variableName, baseStep);
            return new TableStep(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
			var nonNull = (TableStep)canBeParsed;

			writer.WriteVersionTag(VERSION);
            // Data holds the table that FromJson reads back as a TableTrinket.
            await writer.WriteKnownObjectAsync(TRINKET_NAME, nonNull.Data, context);
            writer.WriteStringProperty(VARIABLE_NAME_NAME, nonNull.VariableName);

			// The parent block is written after the step's own fields, in the same order FromJson
			// reads them.
			await writer.WriteParentAsync(()
				=> new SingleConnectionStepAbstractConverter().ToJson(nonNull, writer, context));
		}
    }
}
