/*
 * Attaches an expression context to a syntax tree node. ExpressionContext forms a chain from an
 * operand node up through parent contexts, extended with ChildContext. ContextualizedNode keeps
 * the innermost link as Scope, and ScopeHierarchyContainsNode walks that chain upward. CreateScope
 * turns one link into an evaluation scope when its operand's value supports it.
 */
namespace ElbeRix.Flow.Engine.Scripting.Analysis
{
    using System;
    using System.Linq;
    using ElbeRix.Flow.Engine.Scripting.Compilation;

    public class ContextualizedNode
    {
        internal ContextualizedNode(SyntaxTreeNode node)
        {
            if (node == null) throw new ArgumentNullException("node");

            this.Node = node;
        }

        internal ContextualizedNode(SyntaxTreeNode node, ExpressionNode context)
            : this(node)
        {
            // Wraps the context as a root ExpressionContext with no parent; a null context makes
            // that constructor throw ArgumentNullException.
            if(node != null) this.Scope = new ExpressionContext(context);
        }

        public ExpressionContext Scope { get; set; }
        internal SyntaxTreeNode Node { get; set; }

        /// <summary>
        /// Walks from Scope through each Parent until a context's OperandNode matches node; false
        /// when Scope is null or the chain ends without a match.
        /// </summary>
        internal bool ScopeHierarchyContainsNode(OperandNode node)
        {
            var scope = this.Scope;
            while (scope != null && scope.OperandNode != node)
            {
                scope = scope.Parent;
            }
            return scope != null;
        }
    }

    public class ExpressionContext
    {
        internal ExpressionContext(OperandNode node, ExpressionContext parent)
        {
            this.Initalize(node, parent);
        }

        internal ExpressionContext(OperandNode node)
        {
            this.Initalize(node, null);
        }

        private void Initalize(OperandNode node, ExpressionContext parent)
        {
            if (node == null) throw new ArgumentNullException("node");

            this.OperandNode = node;
            this.Parent = parent;
        }

        /// <summary>
        /// Evaluates the operand against parent with a design-time literal adapter; if that value
        /// can create a scope the new scope is returned, otherwise parent is passed through
        /// unchanged.
        /// </summary>
        public IExpressionScope CreateScope(IExpressionScope parent)
        {
            var opValue = this.OperandNode.Evaluate(parent, new ElbeRix.Flow.Engine.Scripting.Designtime.WorkflowVariableLiteralAdapter());
            if (opValue.CanCreateScope)
                return opValue.CreateScope(parent);
            return parent;
        }

        internal ExpressionContext ChildContext(OperandNode context)
        {
            return new ExpressionContext(context, this);
        }

        public static ExpressionContext Empty
        {
            get
            {
                return new ExpressionContext(new ExpressionNode(Enumerable.Empty<SyntaxTreeNode>()));
            }
        }

        public ExpressionContext Parent { get; private set; }
        internal OperandNode OperandNode { get; set; }
    }
}
