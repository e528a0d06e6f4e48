/*
 * Holds a flat list of syntax nodes in postfix order and evaluates or translates it with a stack.
 * Each operand pushes its result, a unary operator replaces the top entry, and a binary operator
 * pops the right entry, then the left, and pushes the combined result. Evaluation returns the
 * adapter's "nothing" value for an empty list and looks up a lone symbol directly. Translation
 * first reduces any operand that can be reduced, using a literal adapter chosen by whether the
 * scope is at run time or design time. Node discovery walks only the operands and records this
 * expression as their parent.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    // Represents an unknown-length list of anything that can take the place of a statement in an expression
    internal class ExpressionNode : OperandNode
    {
        /// <summary>
        /// Copies the children into a new list, so later changes to the passed sequence do not
        /// affect this node.
        /// </summary>
        public ExpressionNode(IEnumerable<SyntaxTreeNode> children)
        {
            ChildNodes = new List<SyntaxTreeNode>(children);
        }

        public ExpressionNode()
            : this(Enumerable.Empty<SyntaxTreeNode>())
        {

        }

        public ExpressionNode(SyntaxTreeNode child) 
            : this(Enumerable.Repeat(child, 1)) { }

        public List<SyntaxTreeNode> ChildNodes { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (ChildNodes.Count == 0)
                return adapter.ConvertNothing();

            if (IsSingleVariable)
                return EvaluateSingleVariable(scope, adapter);

            return EvaluateComplexExpression(scope, adapter);
        }

        internal bool IsSingleVariable
        {
            get { return this.HasSingleChild<SymbolNode>(); }
        }

        /// <summary>
        /// True only when there is exactly one child and it is a T; a single child of any other
        /// type gives false.
        /// </summary>
        internal bool HasSingleChild<T>()
            where T : SyntaxTreeNode
        {
            return ChildNodes.Count == 1 && ChildNodes[0] as T != null;
        }

        /// <summary>
        /// Returns the first child cast to T without checking the count, so callers test
        /// HasSingleChild first; an empty list or a first child of another type gives null.
        /// </summary>
        internal T GetSingleChild<T>()
            where T : SyntaxTreeNode
        {
            return ChildNodes.FirstOrDefault() as T;
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // Lazily replaces each reducible operand with its reduced form, using the run-time
            // trinket adapter for both conversions. The check then sees the value a dynamic symbol
            // resolves to rather than the symbol itself. Operators are filtered out here and
            // checked separately below.
            var operands = ChildNodes
                .OfType<OperandNode>()
                // special case: swap dynamic symbols with their values
                .Select(n => n.CanReduce(scope, translator) 
                    ? n.Reduce(scope, Runtime.TrinketLiteralAdapter.Instance, Runtime.TrinketLiteralAdapter.Instance)   
                    : n);

            var operandsCanBeTranslated = operands.All(n => n.CanTranslate(translator, scope));
            var operatorsCanBeTranslated = ChildNodes.OfType<OperatorNode>().All(n => n.CanTranslate(translator));

            return operandsCanBeTranslated && operatorsCanBeTranslated;
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // Mirrors EvaluateComplexExpression, but stacks translated fragments of type T instead
            // of values.
            var result = new Stack<T>();

            // Run-time scopes reduce through trinket literals and design-time scopes through
            // workflow-variable literals; the same object is passed as both the forward and the
            // reverse adapter.
            ILiteralAdapter literalAdapter = scope.IsRuntime
                ? (ILiteralAdapter)new Runtime.TrinketLiteralAdapter()
                : new Designtime.WorkflowVariableLiteralAdapter();

            foreach (SyntaxTreeNode node in ChildNodes)
            {
                if (node is OperandNode)
                {
                    var operand = node as OperandNode;

                    if (operand.CanReduce(scope, translator))
                        operand = operand.Reduce(scope, literalAdapter, literalAdapter as IReverseLiteralAdapter);

                    result.Push(operand.Translate(translator, scope));
                }
                else if (node is OperatorNode)
                {
                    var op = node as OperatorNode;

                    if (op.IsUnary)
                    {
                        result.Push(op.Translate(translator, result.Pop()));
                    }
                    else
                    {
                        var right = result.Pop();
                        var left = result.Pop();

                        result.Push(op.Translate(translator, left, right));
                    }
                }
            }

            // An empty child list translates to default(T).
            if (result.Count > 0)
                return result.Pop();

            return default(T);
        }

        private IValue EvaluateComplexExpression(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // For children [x, 2, *, u] with u unary: push x, push 2, then * pops 2 as right and x
            // as left and pushes x*2, then u replaces that with u(x*2), which is returned.
            var result = new Stack<IValue>();

            // use left -> right recursion
            foreach (SyntaxTreeNode node in ChildNodes)
            {
                if (node is OperandNode)
                {
                    var operand = node as OperandNode;
                    result.Push(operand.Evaluate(scope, adapter));
                }
                else if (node is OperatorNode)
                {
                    var op = node as OperatorNode;

                    if (op.IsUnary)
                    {
                        result.Push(op.EvaluateUnary(result.Pop()));
                    }
                    else
                    {
                        IValue right = result.Pop();
                        IValue left = result.Pop();

                        result.Push(op.EvaluateBinary(left, right));
                    }
                }
            }

            // Returns null when nothing was pushed.
            return result.Count > 0 ? result.Pop() : null;
        }

        private IValue EvaluateSingleVariable(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Guard so that a direct call only ever casts a SymbolNode child.
            if ( ! IsSingleVariable)
                throw new System.InvalidOperationException("The expression is not a single variable");

            return (ChildNodes[0] as SymbolNode).Evaluate(scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Operators are not yielded; each operand is yielded before its own descendants, which
            // are searched in a child context derived from that operand.
            foreach (OperandNode operand in ChildNodes.OfType<OperandNode>())
            {
                yield return new ContextualizedNode(operand, this);

                var childContext = context.ChildContext(operand);

                foreach (ContextualizedNode node in operand.FindAllNodes(childContext))
                    yield return node;
            }
        }

        public override bool IsEmpty
        {
            get { return ! ChildNodes.Any(); }
        }

        public override string Description
        {
            get { return "expression"; }
        }
    }
}
