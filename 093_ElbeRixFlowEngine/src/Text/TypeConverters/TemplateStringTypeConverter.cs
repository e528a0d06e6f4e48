using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Text.TypeConverters
{
    /// <summary>
    /// Converts a <see cref="TemplateString" /> between its in-memory and JSON-serialized
    /// forms.
    /// </summary>
    public class TemplateStringTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// JSON property name holding the template source text; readers and writers must agree on
        /// it.
        /// </summary>
        private const string PropertyName = "v";

        /// <summary>
        /// Reads the template string from its JSON form.
        /// </summary>
        /// <param name="reader">The JSON reader.</param>
        /// <param name="context">The current serialization context.</param>
        /// <returns>The template string instance that results from reading from JSON.</returns>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Stored templates are always parsed as the original script version, regardless of the
            // latest version, so existing text keeps its old meaning.
            return new ValueTask<ITypeConvertable>(new TemplateString(reader.ReadStringProperty(PropertyName), FlowScriptVersion.Orig));
        }

        /// <summary>
        /// Converts the template string to JSON form.
        /// </summary>
        /// <param name="canBeParsed">The template string to convert.</param>
        /// <param name="writer">The writer responsible for serializing the JSON.</param>
        /// <param name="context">The current serialization context.</param>
        /// <returns>A task that completes when the conversion is complete.</returns>
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws for any other convertable type.
            var templateString = (TemplateString)canBeParsed;
            // The template is persisted as its string form, which is what the reader parses back.
            writer.WriteStringProperty(PropertyName, templateString.ToString());

            return new ValueTask();
        }
    }
}
