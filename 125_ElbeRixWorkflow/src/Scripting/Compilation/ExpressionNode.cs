/*
 * Holds an expression as a flat list of operand and operator nodes in postfix order and evaluates
 * it with a value stack. An empty list gives the adapter's nothing value, and a lone SymbolNode is
 * resolved directly. Analysis yields each operand child paired with this expression and then
 * recurses into that child.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class ExpressionNode : OperandNode
    {
        public ExpressionNode(IEnumerable<SyntaxTreeNode> children)
        {
            ChildNodes = new List<SyntaxTreeNode>(children);
        }

        public ExpressionNode() : this(Enumerable.Empty<SyntaxTreeNode>())
        {
        }

        /// <summary>
        /// Wraps a single node, as MapNode does to turn a record literal into an expression that
        /// can be compiled.
        /// </summary>
        public ExpressionNode(SyntaxTreeNode child) : this(Enumerable.Repeat(child, 1))
        {
        }

        public List<SyntaxTreeNode> ChildNodes { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            if (ChildNodes.Count == 0)
            {
                return adapter.ConvertNothing();
            }

            if (IsSingleVariable)
            {
                return EvaluateSingleVariable(scope, library, adapter);
            }
                
            return EvaluateComplexExpression(scope, library, adapter);
        }

        private bool IsSingleVariable
        {
            get
            {
                return HasSingleChild<SymbolNode>();
            }
        }

        /// <summary>
        /// True only when there is exactly one child and it is of type T. FunctionNode uses it to
        /// pick out parameters that consist of a single lambda.
        /// </summary>
        internal bool HasSingleChild<T>() where T : SyntaxTreeNode
        {
            return ChildNodes.Count == 1 && ChildNodes[0] is T;
        }

        /// <summary>
        /// Each operand pushes its value. A unary operator pops one value, and a binary operator
        /// pops the right operand first because it was pushed last. For children a, b, c, *, + the
        /// stack holds a, b, c, then a and b*c, then a+(b*c). Children of neither kind are skipped,
        /// only the top value is returned, and null is returned if nothing was pushed.
        /// </summary>
        private IValue EvaluateComplexExpression(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            var stack = new Stack<IValue>();

            foreach (var node in ChildNodes)
            {
                if (node is OperandNode)
                {
                    var symbolNode = node as OperandNode;
                    stack.Push(symbolNode.Evaluate(scope, library, adapter));
                }
                else if (node is OperatorNode)
                {
                    var opNode = node as OperatorNode;
                    if (opNode.IsUnary)
                    {
                        stack.Push(opNode.EvaluateUnary(stack.Pop()));
                    }
                    else
                    {
                        var operand = stack.Pop();
                        var left = stack.Pop();

                        stack.Push(opNode.EvaluateBinary(left, operand));
                    }
                    
                }
            }

            return stack.Count > 0 ? stack.Pop() : null;
        }

        private IValue EvaluateSingleVariable(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            if (!IsSingleVariable)
            {
                throw new System.InvalidOperationException("The expression is not a single variable");
            }

            return ((SymbolNode)ChildNodes[0]).Evaluate(scope, library, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Operator children are skipped because only operands take part in analysis. Each
            // operand's own nodes are found in a context derived from that operand.
            foreach (var child in ChildNodes.OfType<OperandNode>())
            {
                yield return new ContextualizedNode(child, this);
                var childContext = context.ChildContext(child);

                foreach (var node in child.FindAllNodes(childContext))
                {
                    yield return node;
                }
            }
        }
    }
}
