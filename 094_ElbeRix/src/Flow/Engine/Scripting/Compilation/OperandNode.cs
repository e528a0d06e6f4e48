/*
 * Abstract base for evaluable expression nodes. Subclasses supply evaluation, a description and a
 * translatability check. The base adds an empty default descendant walk, symbol collection, a
 * constant-folding test and reduction, and a default translation that throws. CanReduce evaluates
 * the node in a counting design-time scope to find subtrees that read no variables. Reduce then
 * evaluates the node and turns the value back into a node through a reverse adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Plugins.PluginManagement;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Formatting;
using ElbeRix.Flow.Engine.Interpretation;
using ElbeRix.Flow.Engine.Model.Expressions;
using ElbeRix.Flow.Engine.Model.Execution;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Functions;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Translation.OData;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal abstract class OperandNode : SyntaxTreeNode, ICanBeEvaluated
    {
        public abstract IValue Evaluate(
            IExpressionScope scope, 
            ILiteralAdapter adapter);

		public abstract String Description
		{
			get;
		}

		public abstract bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

        /// <summary>
        /// Leaf nodes return nothing. Overrides return descendants only, never the node itself.
        /// </summary>
        public virtual IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            yield break;
        }

        public IEnumerable<ContextualizedNode> FindAllNodesAndSelf(ExpressionContext context)
        { 
            // The node itself is appended after all of its descendants.
            return FindAllNodes(context).And(new ContextualizedNode(this));
        }

        public bool CanReduce<T>(IExpressionScope scope, IExpressionTranslator<T> translator)
        {
            // A runtime scope is wrapped as a design-time one, so the trial evaluation follows the
            // design-time paths instead of live data.
            scope = scope.IsRuntime ? new RuntimeToDesigntimeScope(scope) : scope;
            // Every variable resolve made through this wrapper is counted. It combines a record
            // scope, in which "_" carries the fields of the translator's expression scope type,
            // with the scope from the line above.
            scope = new CountingExpressionScope(
                new RecordVariableScope(
                    new RecordVariable("_", translator.ExpressionScopeType.ComplexContents),
                    new WorkflowVariableScope(EmptyVariableSpace.Instance)),
                scope);

            try
            {
                var value = Evaluate(scope, new WorkflowVariableLiteralAdapter());

                // The node is reducible only if evaluation resolved no variable and produced a
                // defined value. An expression built only from literals passes; one that reads any
                // variable resolves it at least once and fails.
                if (((CountingExpressionScope)scope).NumberOfResolves == 0 && !value.IsUndefined())
                    return true;

                return false;
            }
            catch 
            {
                return false;
            }
        }

        public OperandNode Reduce(IExpressionScope scope, ILiteralAdapter adapter, IReverseLiteralAdapter reverseAdapter)
        {
            // No reducibility check is made here. The node becomes whatever evaluation in the
            // given scope yields.
            var result = Evaluate(scope, adapter);

            return reverseAdapter.CreateNode(result);
        }

        public virtual T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // This is the fallback for nodes with no translation; the exception message carries
            // the node's Description.
            throw new ExpressionTranslatorException("'" + Description + "'");
        }

        public IEnumerable<string> AllSymbols
        {
            // Collects the names of all SymbolNode descendants, excluding this node, in walk order
            // and with duplicates kept. The walk's context is rooted at this node.
            get { return FindAllNodes(new ExpressionContext(this)).Select(n => n.Node).OfType<SymbolNode>().Select(n => n.SymbolName); }
        }

        public virtual bool IsEmpty { get { return false; } }
    }
}
