/*
 * Converts chart data series templates to and from versioned JSON: a version tag, the value column
 * as a string and the active flag. Both directions run synchronously and return completed
 * ValueTasks, and FromJson rejects any version other than 1 with an exception.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class ChartDataSerieTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string VALUE_COLUMN_NAME = "vc";
        private const string ACTIVE_NAME = "a";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            int version = reader.ReadVersionTag();
            ITypeConvertable result;

            if (version == VERSION)
            {
                result = FromJsonV1(reader);
            }
            else
            {
                throw new ProgrammerSanityException($"Unknown version {version}");
            }

            return new ValueTask<ITypeConvertable>(result);
        }

        private ITypeConvertable FromJsonV1(IJsonReader reader)
        {
            // C# evaluates arguments left to right, so the value column is read before the active
            // flag, which is the same order ToJson writes them.
            return new Flow.Engine.Runtime.UI.ChartDataSerieTemplate(
                            new ChartDataSerieContainer(
                                reader.ReadStringProperty(VALUE_COLUMN_NAME),
                                reader.ReadBoolProperty(ACTIVE_NAME)));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            Flow.Engine.Runtime.UI.ChartDataSerieTemplate template = (Flow.Engine.Runtime.UI.ChartDataSerieTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            // The column is stored as its type-and-path string; when no column is set, null is
            // written instead.
            writer.WriteStringProperty(VALUE_COLUMN_NAME, template.ValueColumn?.ToTypeAndPathString());
            writer.WriteBoolProperty(ACTIVE_NAME, template.Active);
            return new ValueTask();
        }
    }
}
