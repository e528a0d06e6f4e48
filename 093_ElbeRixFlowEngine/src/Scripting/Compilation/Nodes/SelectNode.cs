/*
 * Projects the rows of a source expression. Selection pairs a column expression with its alias,
 * and SelectNode holds the source, the selections and the distinct and wildcard flags, all fixed
 * by its constructor. Evaluate only computes the source; the selections go unevaluated, with scope
 * and adapter, to the source value's Select.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    public class Selection
    {
        /// <summary>
        /// Neither argument is checked for null here.
        /// </summary>
        public Selection(ExpressionNode source, string alias)
        {
            this.Source = source;
            this.Alias = alias;
        }
        public ExpressionNode Source { get; }
        public string Alias { get; }
    }

    public class SelectNode : OperandNode
    {
        public ExpressionNode SourceExpression { get; }
        public IReadOnlyList<Selection> Selections { get; }
        public bool Distinct { get; }
        public bool Wildcard { get; }

        public SelectNode(ExpressionNode sourceExpression, IReadOnlyList<Selection> selections, bool distinct, bool wildcard)
        {
            this.SourceExpression = sourceExpression;
            this.Selections = selections;
            this.Distinct = distinct;
            this.Wildcard = wildcard;
        }

        public override string Description
        {
            get { return "selection"; }
        }

        public override Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return Task.FromResult(false);
        }

        public override async ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            var source = await SourceExpression.Evaluate(scope, adapter);
            return await source.Select(Selections, Distinct, Wildcard, scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Source nodes are found in the outer context and selection nodes in a child context
            // of the source expression, the same split OrderByNode uses for its clauses.
            return SourceExpression.FindAllNodes(context).Concat(Selections
                .SelectMany(s => s.Source.FindAllNodes(context.ChildContext(this.SourceExpression))));
        }
    }
}
