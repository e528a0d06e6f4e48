/*
 * Converts a PublicPropertyTemplate to and from JSON as two strings: its name and the text form of
 * its VariableUsage, which FromJson turns back into a VariableUsage with VariableUsage.Parse.
 */
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class PublicPropertyTemplateTypeConverter : IJsonTypeConverter
    {
        #region Private Constants

        private const int VERSION = 1;
        private const string NAME_NAME = "n";
        private const string VARIABLE_USAGE_NAME = "v";

        #endregion

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The type argument is fixed to WorkflowVariable.VariableType.Simple; the stored text
            // is the only input to Parse that varies between templates.
            return new ValueTask<ITypeConvertable>(new PublicPropertyTemplate(reader.ReadStringProperty(NAME_NAME), VariableUsage.Parse(reader.ReadStringProperty(VARIABLE_USAGE_NAME), WorkflowVariable.VariableType.Simple)));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            PublicPropertyTemplate publicPropertyTemplate = (PublicPropertyTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(NAME_NAME, publicPropertyTemplate.Name);
            // The text from VariableUsage.ToString has to be accepted by VariableUsage.Parse,
            // since that pair is the only round trip for this field.
            writer.WriteStringProperty(VARIABLE_USAGE_NAME, publicPropertyTemplate.VariableUsage.ToString());

            return new ValueTask();
        }
    }
}
