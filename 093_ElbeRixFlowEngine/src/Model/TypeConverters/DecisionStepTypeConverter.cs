/*
 * Converts decision steps to and from JSON. ToJson writes version 2, with the connections split
 * into two parallel string arrays (target identities and rule-set expressions), the fallback
 * target, and then the shared workflow-step fields through WorkflowStepAbstractConverter. FromJson
 * also accepts version 1, where the connections were stored as one dictionary. It rebuilds the
 * step through a DecisionStepContainer of target/expression pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class DecisionStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;
        private const string CONNECTION_NAME = "c";
        private const string CONNECTIONS_TARGETS = "ct";
        private const string CONNECTIONS_EXPRESSIONS = "ce";
        private const string FALLBACK_CONNECTION_NAME = "f";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            // Version 1 reads the dictionary under CONNECTION_NAME, and any other version reads
            // the two arrays and pairs them by index with Zip. For example, targets [a, b] and
            // expressions [x, y] become (a, x) and (b, y). Zip stops at the shorter array, so the
            // arrays must stay the same length.
            var connections =  version == 1 ? reader.ReadDictionary(CONNECTION_NAME, context).ToList() : reader
                .ReadStringArrayProperty(CONNECTIONS_TARGETS)
                .Zip(reader.ReadStringArrayProperty(CONNECTIONS_EXPRESSIONS), (t,e) => new KeyValuePair<string, string>(t,e))
                .ToList();
            
            var fallbackConnection = reader.ReadStringProperty(FALLBACK_CONNECTION_NAME);
            var workflowStepContainer = await reader.ReadParentAsync<WorkflowStepContainer>(() => new WorkflowStepAbstractConverter().FromJson(reader, context));

            return new DecisionStep(
                new DecisionStepContainer(
                    connections,
                    fallbackConnection,
                    workflowStepContainer),
                context
            );
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var decisionStep = (DecisionStep)canBeParsed;
            
            writer.WriteVersionTag(VERSION);
            // Both arrays come from the same Connections sequence, so index i of the targets
            // always belongs to index i of the expressions.
            writer.WriteStringArrayProperty(CONNECTIONS_TARGETS, decisionStep.Connections
                .Select(c => c.Target.Identity.ToString()).ToArray());
            writer.WriteStringArrayProperty(CONNECTIONS_EXPRESSIONS, decisionStep.Connections
                .Select(c => c.RuleSet.Expression).ToArray());
            // Written as null when the step has no fallback connection.
            writer.WriteStringProperty(FALLBACK_CONNECTION_NAME, decisionStep.FallbackConnectionOrNull?.Target.Identity.ToString());
            await writer.WriteParentAsync(() => new WorkflowStepAbstractConverter().ToJson(decisionStep, writer, context));
        }
    }
}
