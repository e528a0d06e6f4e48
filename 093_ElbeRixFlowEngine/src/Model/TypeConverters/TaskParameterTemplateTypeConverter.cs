/*
 * Maps a task parameter template to a flat JSON object with the parameter name under p and the
 * template text under t. There is no version tag and no parent block, so both directions finish
 * synchronously.
 */
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			p: ParameterName,
    // 			t: TemplateString
    // 		}
    public class TaskParameterTemplateTypeConverter : IJsonTypeConverter
    {
        private const string PARAMETER_NAME_NAME = "p";
        private const string TEMPLATE_STRING_NAME = "t";


        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
			var paramName = reader.ReadStringProperty(PARAMETER_NAME_NAME);
			// The template round-trips through its ToString form: ToJson writes that text and
			// TemplateString.Parse turns it back into a template.
			var template = TemplateString.Parse(reader.ReadStringProperty(TEMPLATE_STRING_NAME));
			return new ValueTask<ITypeConvertable>(new TaskParameterTemplate(paramName, template));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
			var nonNull = (TaskParameterTemplate)canBeParsed;
			writer.WriteStringProperty(PARAMETER_NAME_NAME, nonNull.ParameterName);
			writer.WriteStringProperty(TEMPLATE_STRING_NAME, nonNull.TemplateString.ToString());
			// A default ValueTask is already completed, which fits because nothing here awaits.
			return default;
        }
    }
}
