/*
 * Pairs a syntax tree node with an optional chain of expression contexts.
 * `ScopeHierarchyContainsNode` walks that chain through `Parent` links, looking for a context
 * whose operand node is the given one.
 */
using System;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting.Analysis
{
    public class ContextualizedNode
    {
        internal ContextualizedNode(SyntaxTreeNode node)
        {
            Node = node ?? throw new ArgumentNullException(nameof(node));
        }

        internal ContextualizedNode(SyntaxTreeNode node, ExpressionNode context) : this(node)
        {
            if (node != null)
            {
                // The given expression becomes the operand of a new root context with no parent.
                Scope = new ExpressionContext(context);
            }
        }

        public ExpressionContext Scope { get; set; }

        internal SyntaxTreeNode Node { get; set; }

        /// <summary>
        /// Returns false when `Scope` is null or when no context up the parent chain matches the
        /// node.
        /// </summary>
        internal bool ScopeHierarchyContainsNode(OperandNode node)
        {
            ExpressionContext context = Scope;

            while(context != null && context.OperandNode != node)
            {
                context = context.Parent;
            }

            return context != null;
        }
    }
}
