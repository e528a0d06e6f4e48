/*
 * Holds a string literal and turns it into a value through the adapter, or into translator output
 * through translator.String; it is always translatable and has no child nodes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class StringLiteralNode : OperandNode, ICanBeEvaluated
    {
        readonly string value;
        /// <summary>
        /// Result of the first runtime conversion; stays null while only design-time scopes have
        /// evaluated the node.
        /// </summary>
        IValue runtimeValueOrNull;
        public StringLiteralNode(string literal)
        {
            // Null is rejected; an empty literal is allowed.
            this.value = literal ?? throw new ArgumentNullException("literal");
        }

        public override ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return new ValueTask<T>(translator.String(this.value));
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(true);
        }

        public override ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new ValueTask<IValue>(EvaluateDirectly(scope, adapter));
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }

        /// <summary>
        /// At runtime the first converted value is stored and returned on later calls without
        /// calling the adapter again, even if a different adapter is passed; design-time scopes
        /// convert on every call and never write the cache.
        /// </summary>
        private IValue EvaluateDirectly(IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (scope.IsRuntime && runtimeValueOrNull != null)
            {
                return this.runtimeValueOrNull;
            }
            var result = adapter.ConvertString(this.value);
            if (scope.IsRuntime)
            {
                this.runtimeValueOrNull = result;
            }
            return result;
        }

        public override string Description
        {
            get { return "string literal"; }
        }
    }
}
