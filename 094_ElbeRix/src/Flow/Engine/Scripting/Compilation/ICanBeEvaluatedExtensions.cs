/*
 * Snapshots the variables that an evaluable expression refers to, so that a later evaluation sees
 * the values resolved at freeze time.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Model.Execution;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Functions;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal static class ICanBeEvaluatedExtensions
    {
        public static IExpressionScope FreezeScope(
            this ICanBeEvaluated evaluator, 
            IExpressionScope expressionScope)
        {
            // Distinct keeps ToDictionary from failing on repeated keys, and symbols the scope
            // doesn't know are dropped rather than resolved. For example, symbols a, a, b with
            // only a defined produce a single entry for a.
            var values = evaluator.AllSymbols
                .Distinct()
                .Where(v => expressionScope.HasVariable(v))
                .ToDictionary(
                    v => v, 
                    v => expressionScope.ResolveVariable(v));

            // The original scope is handed to the new scope together with the captured values.
            return new DictionaryRuntimeScope(values, expressionScope);
        }
    }
}
