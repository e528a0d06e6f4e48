/*
 * Converts log point steps to and from JSON under version tag 1, storing the name and the logged
 * variables before the single-connection step fields. Each variable usage travels as one string:
 * ToJson produces it with ToTypeAndPathString and FromJson parses it back with
 * VariableUsage.ParseWithType. Those two methods must stay inverse to each other.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class LogPointStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string NAME_NAME = "n";
        private const string VARIABLES_NAME = "v";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var name = reader.ReadStringProperty(NAME_NAME);
            // The parsed usages are materialized into an array once, so the container gets a fixed
            // list rather than a lazy query.
            var variables = reader.ReadStringArrayProperty(VARIABLES_NAME)
                .Select(VariableUsage.ParseWithType).ToArray();
            // The parent fields are read after the log point's own fields, in the same order
            // ToJson writes them.
            var singleConnectionStepContainer =
                await reader.ReadParentAsync<SingleConnectionStepContainer>(() =>
                    new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            return new LogPointStep(
                new LogPointStepContainer(
                    name,
                    variables,
                    singleConnectionStepContainer),
                context
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var logPointStep = (LogPointStep)canBeParsed;
            
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(NAME_NAME, logPointStep.Name);
            writer.WriteStringArrayProperty(VARIABLES_NAME, logPointStep.Variables.Select(u => u.ToTypeAndPathString()).ToArray());
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(logPointStep, writer, context));
        }
    }
}
