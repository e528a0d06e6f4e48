/*
 * Converts a DecisionStepConnection, a rule set paired with a target workflow step, to and from
 * JSON. The rule set is stored as its expression text and the target only as its identity Guid, so
 * the read looks the step up again through the Workflow taken from the packing context.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{    
    public class DecisionStepConnectionTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string RULE_NAME = "r";
        private const string TARGET_NAME = "t";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var ruleSet = new RuleSet(reader.ReadStringProperty(RULE_NAME));
            // Needs a Workflow on the context for Peek to return, and a target whose identity
            // FindWorkflowStep can match; a malformed identity makes Guid.Parse throw.
            var target = context.Peek<Workflow>().FindWorkflowStep(Guid.Parse(reader.ReadStringProperty(TARGET_NAME)));

            return new ValueTask<ITypeConvertable>(new DecisionStepConnection(ruleSet, target));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var connection = (DecisionStepConnection)canBeParsed;

            writer.WriteVersionTag(VERSION);

            writer.WriteStringProperty(RULE_NAME, connection.RuleSet.Expression);
            writer.WriteStringProperty(TARGET_NAME, connection.Target.Identity.ToString());

            return new ValueTask();
        }
    }    
}
