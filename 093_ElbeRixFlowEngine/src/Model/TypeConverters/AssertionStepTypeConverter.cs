/*
 * Converts an AssertionStep to and from JSON as a version tag, the localized message, the
 * condition as its rule expression string, and then the shared single-connection step data in a
 * parent section. FromJson reads these in the same order ToJson writes them, builds an
 * AssertionStepContainer from the three pieces and passes it, with the packing context, to the
 * AssertionStep constructor.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class AssertionStepTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Written as the step's version tag; FromJson checks stored data against this same value
        /// before reading any property.
        /// </summary>
        private const int VERSION = 1;

        private const string MESSAGE_NAME = "m";
        private const string CONDITION_NAME = "c";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var message = await reader.ReadKnownObject<Text.LocalizedTemplateString>(MESSAGE_NAME, context);
            // Only the expression text of the condition is stored, matching Condition.Expression
            // in ToJson, and a new RuleSet is built from it on read.
            var ruleSet = new RuleSet(reader.ReadStringProperty(CONDITION_NAME));

            var parent = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            var container = new AssertionStepContainer(message, ruleSet, parent);
            return new AssertionStep(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var step = (AssertionStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(MESSAGE_NAME, step.Message, context);
            writer.WriteStringProperty(CONDITION_NAME, step.Condition.Expression);

            await writer.WriteParentAsync(() =>  new SingleConnectionStepAbstractConverter().ToJson(step, writer, context));
        }        
    }
}
