using System;
using System.Linq;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;

namespace ElbeRix.Workflow.Scripting.Analysis
{
    /// <summary>
    /// Defines the scope in which a node is located.
    /// </summary>
    public class ContextualizedNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualizedNode"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        internal ContextualizedNode(SyntaxTreeNode node)
        {
            if(node == null) { throw new ArgumentNullException("node"); }

            Node = node;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualizedNode"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="context">The context.</param>
        internal ContextualizedNode(SyntaxTreeNode node, ExpressionNode context) : this(node)
        {
            // This overload gives the node a new root scope built from context, with no parent.
            if(node != null)
                Scope = new ExpressionContext(context);   
        }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        public ExpressionContext Scope { get; set; }
        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        internal SyntaxTreeNode Node { get; set; }

        /// <summary>
        /// Determines whether the expression node is in the hierarchy of its scope.
        /// </summary>
        /// <param name="node">The node to check.</param>
        /// <returns><b>true</b> if the expression node is a node in the hierarchy; otherwise <c>false</c>.</returns>
        internal bool ScopeHierarchyContainsNode(OperandNode node)
        {
            // Walks from this node's scope up through each Parent and stops at the first level
            // whose OperandNode matches; a null Scope yields false.
            var c = this.Scope;
            while(c != null && c.OperandNode != node)
            {
                c = c.Parent;
            }

            return c != null;
        }
    }

    /// <summary>
    /// Defines the scope of a specific node.
    /// </summary>
    public class ExpressionContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionContext"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="parent">The parent.</param>
        /// <exception cref="System.ArgumentNullException"><paramref>node</paramref> is <c>null</c>.</exception>
        internal ExpressionContext(OperandNode node, ExpressionContext parent = null)
        {
            // A context is never created without an operand node.
            if(node == null) { throw new ArgumentNullException("node"); }
            OperandNode = node;
            Parent = parent;
        }

        /// <summary>
        /// Childes the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        internal ExpressionContext ChildContext(OperandNode context)
        {
            // A null context throws from the constructor; the new context links back to this one
            // as its parent.
            return new ExpressionContext(context, this);
        }

        /// <summary>
        /// Gets the empty context.
        /// </summary>
        public static ExpressionContext Empty
        {
            get
            {
                // Builds a new context around its own empty expression on every read, so two Empty
                // values are distinct objects and neither has a parent.
                return new ExpressionContext(new ExpressionNode(Enumerable.Empty<SyntaxTreeNode>()));
            }
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        public ExpressionContext Parent { get; private set; }

        /// <summary>
        /// Gets or sets the expression node.
        /// </summary>
        internal OperandNode OperandNode { get; set; }
    }
}
