/*
 * Holds an expression as a flat list of operands and operators in postfix order, and evaluates or
 * translates it with a stack. Each operand pushes a value, a unary operator replaces the top
 * value, and a binary operator pops the right operand, then the left, and pushes the combined
 * result. An empty list evaluates to the adapter's nothing value, and a lone symbol is evaluated
 * directly. Translation first reduces operands that allow reduction; CanTranslate applies the same
 * reduction check before requiring every operand and operator to be translatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    /// <summary>
    /// Denotes a syntactic element that combines operands (including operators and other expressions)
    /// </summary>
    internal class ExpressionNode : OperandNode
    {
        public ExpressionNode(IEnumerable<SyntaxTreeNode> children)
        {
            // Copies the sequence, so later changes to the caller's collection do not affect this
            // node.
            ChildNodes = new List<SyntaxTreeNode>(children);
        }

        public ExpressionNode()
            : this(Enumerable.Empty<SyntaxTreeNode>())
        {
        }

        public ExpressionNode(SyntaxTreeNode child)
            : this(Enumerable.Repeat(child, 1))
        {
        }

        public List<SyntaxTreeNode> ChildNodes { get; private set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (ChildNodes.Count == 0)
                return adapter.ConvertNothing();
            if (IsSingleVariable)
                return EvaluateSingleVariable(scope, adapter);
            return EvaluateComplexExpression(scope, adapter);
        }

        /// <summary>
        /// Returns a value containing whether the expression represented by this node
        /// consists of a single symbol (variable) that can be replaced by that symbol's value.
        /// </summary>
        internal bool IsSingleVariable
        {
            get { return HasSingleChild<SymbolNode>(); }
        }

        internal bool HasSingleChild<T>() where T : SyntaxTreeNode
        {
            // True only when there is exactly one child and that child is a T.
            return ChildNodes.Count == 1 && ChildNodes[0] is T;
        }

        internal T GetSingleChild<T>() where T : SyntaxTreeNode
        {
            // Returns null when the list is empty or the first child is not a T; unlike
            // HasSingleChild it does not check the count, so any extra children are ignored.
            return ChildNodes.FirstOrDefault() as T;
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            // we can only translate when all children can translate
            bool nonOp = ChildNodes.OfType<OperandNode>().Select(n =>
                    n.CanReduce(scope, translator) ? n.Reduce(scope, TrinketLiteralAdapter.Instance, TrinketLiteralAdapter.Instance) : n)
                .All(n => n.CanTranslate(translator, scope));
            bool ops = ChildNodes.OfType<OperatorNode>().All(n => n.CanTranslate(translator));

            return nonOp && ops;
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            var result = new Stack<T>(ChildNodes.Count); // Stack is more appropriate than Queue, since it stores subsequent values in reverse order

            // Runtime scopes reduce with the Trinket adapter and design-time scopes with
            // workflow-variable literals. The same object is passed as the reverse adapter, and
            // that value is null if the object does not implement IReverseLiteralAdapter.
            var adapter = scope.IsRuntime ? (ILiteralAdapter)new TrinketLiteralAdapter() : new WorkflowVariableLiteralAdapter();
            foreach (var node in ChildNodes)
            {
                if (node is OperandNode)
                {
                    var operand = node as OperandNode;
                    if (operand.CanReduce(scope, translator))
                        operand = operand.Reduce(scope, adapter, adapter as IReverseLiteralAdapter);
                    result.Push(operand.Translate(translator, scope));
                }
                else if (node is OperatorNode)
                {
                    var oper = node as OperatorNode;
                    if (oper.IsUnary)
                    {
                        result.Push(oper.Translate(translator, result.Pop()));
                    }
                    else
                    {
                        // Right is popped first because it was pushed last; for example, children
                        // a, b, minus give minus(a, b), not minus(b, a).
                        T rights = result.Pop();
                        T lefts = result.Pop();
                        result.Push(oper.Translate(translator, lefts, rights));
                    }
                }
            }
            // An empty child list yields default(T); for well-formed postfix input exactly one
            // value remains here.
            return result.Count > 0 ? result.Pop() : default(T);
        }

        private IValue EvaluateComplexExpression(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Uses the same postfix scheme as Translate, but works with evaluated values instead
            // of translated ones.
            var stack = new Stack<IValue>(ChildNodes.Count);
            foreach (var node in ChildNodes)
            {
                if (node is OperandNode)
                {
                    var value = node as OperandNode;
                    stack.Push(value.Evaluate(scope, adapter));
                }
                else if (node is OperatorNode)
                {
                    var oper = node as OperatorNode;
                    if (oper.IsUnary)
                    {
                        stack.Push(oper.EvaluateUnary(stack.Pop()));
                    }
                    else
                    {
                        IValue rights = stack.Pop();
                        IValue lefts = stack.Pop();
                        stack.Push(oper.EvaluateBinary(lefts, rights));
                    }
                }
            }
            // Returns null rather than the nothing value; Evaluate calls this only when there is
            // at least one child.
            return stack.Count > 0 ? stack.Pop() : null;
        }

        /// <summary>
        /// Gets a symbol value when the expression consists of a single variable.
        /// </summary>
        private IValue EvaluateSingleVariable(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Guards direct calls; Evaluate already checks IsSingleVariable before calling this
            // method.
            if (!IsSingleVariable)
                throw new InvalidOperationException("The expression is not a single variable");
            var name = ChildNodes[0] as SymbolNode;
            return name.Evaluate(scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Only operands are reported, each with this node as parent, followed by its own
            // nested nodes under a child context; operators are skipped.
            foreach (var expressionNode in ChildNodes.OfType<OperandNode>())
            {
                yield return new ContextualizedNode(expressionNode, this);
                foreach (var innerNode in expressionNode.FindAllNodes(context.ChildContext(expressionNode))) yield return innerNode;
            }
        }

        public override bool IsEmpty
        {
            get { return !ChildNodes.Any(); }
        }

        public override string Description
        {
            get { return "expression"; }
        }
    }
}
