/*
 * Shared logic for WHERE-style filters. It evaluates the source operand and passes the filter
 * expression, the alias, the scope and an exclude flag to the value's Filter method. The base
 * class keeps exclude false, and ExceptWhereNode sets it true, so both run the same evaluation
 * with only the flag differing. Neither class is translatable.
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
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation.Xml;
using ElbeRix.Flow.Engine.Model.Execution;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Flow.Engine.Scripting.Analysis.Visitors;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal abstract class WhereNodeBase : OperandNode
    {
        /// <summary>
        /// The field is protected so a subclass can set it in its constructor; Exclude exposes it
        /// read-only.
        /// </summary>
        protected bool exclude = false;

        public OperandNode SourceExpressionNode { get; set; }

        public ExpressionNode FilterExpressionNode { get; set; }

        /// <summary>
        /// Handed to Filter unchanged, together with the filter expression; how the alias is used
        /// is up to Filter.
        /// </summary>
        public String Alias { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            IValue source = SourceExpressionNode.Evaluate(scope, adapter);

            // The filter expression is not evaluated here. It is passed on unevaluated, together
            // with the current scope, for Filter to apply.
            return source.Filter(FilterExpressionNode, Alias, scope, exclude);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Filter descendants are found in a child context of the source, while source
            // descendants use the outer context.
            return SourceExpressionNode.FindAllNodes(context)
                .Concat(FilterExpressionNode.FindAllNodes(context.ChildContext(SourceExpressionNode)));
        }

        public Boolean Exclude
        {
            get { return exclude; }
        }

		public override string Description
        {
			get { return "where clause"; }
        }

		public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return false;
		}
	}

    internal class ExceptWhereNode : WhereNodeBase
    {
        public ExceptWhereNode()
        {
            // Setting this flag is the only behavioural difference from the base class.
            exclude = true;
        }

		public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
		{
			return false;
		}
	}
}
