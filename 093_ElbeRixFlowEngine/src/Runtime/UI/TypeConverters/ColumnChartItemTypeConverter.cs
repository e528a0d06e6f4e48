/*
 * Converts a column chart item to and from JSON. It stores the prompt, the title and the two axis
 * labels as strings, followed by the shared interaction-item fields written through
 * InteractionItemAbstractConverter. Only version 1 is known. Reading builds the item through the
 * asynchronous ColumnChartItem.Create rather than through a constructor.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing directly from JSON.
    /// </summary>
    public class ColumnChartItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// The current version that this type converter supports.
        /// </summary>
        private const int VERSION = 1;

        // Fields
        private const string PROMPT_NAME = "p";
        private const string TITLE_NAME = "t";
        private const string X_AXIS_LABEL_NAME = "xa";
        private const string Y_AXIS_LABEL_NAME = "yx";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            switch (version)
            {
                case 1:
                    // Any tag other than 1 falls to the default branch and throws
                    // ProgrammerSanityException.
                    return await FromJsonV1(reader, context);
                default:
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        //Private methods for handling specific versions
        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // C# evaluates named arguments in the order they are written. The prompt, title, the
            // two labels and then the parent are therefore read in the same order ToJson writes
            // them, and reordering these arguments changes the read order.
            return await ColumnChartItem.Create(new ColumnChartItemContainer(
                prompt: reader.ReadStringProperty(PROMPT_NAME),
                title: reader.ReadStringProperty(TITLE_NAME),
                xAxisLabel: reader.ReadStringProperty(X_AXIS_LABEL_NAME),
                yAxisLabel: reader.ReadStringProperty(Y_AXIS_LABEL_NAME),
                parent: reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))), context);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (ColumnChartItem)canBeParsed;
            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(PROMPT_NAME, item.Prompt);
            writer.WriteStringProperty(TITLE_NAME, item.Title);
            writer.WriteStringProperty(X_AXIS_LABEL_NAME, item.XAxisLabel);
            writer.WriteStringProperty(Y_AXIS_LABEL_NAME, item.YAxisLabel);
            // The parent section comes last and is written synchronously, so the method returns an
            // already completed ValueTask.
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(item, writer, context));

            return new ValueTask();
        }
    }
}
