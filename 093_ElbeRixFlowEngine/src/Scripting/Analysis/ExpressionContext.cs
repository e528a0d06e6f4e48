using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Scripting.Analysis
{
    /// <summary>
    /// Maps the syntax tree onto an object graph model.
    /// </summary>
    /// <seealso cref="ExpressionParser"/>
    /// <seealso cref="ExpressionPreparer"/>
    public class ExpressionContext
    {
        internal ExpressionContext(OperandNode node, ExpressionContext parent)
        {
            Initialize(node, parent);
        }

        internal ExpressionContext(OperandNode node)
        {
            Initialize(node, null);
        }

        /// <summary>
        /// Parent may be null, which marks a root context.
        /// </summary>
        private void Initialize(OperandNode node, ExpressionContext parent)
        {
            OperandNode = node ?? throw new ArgumentNullException(nameof(node));

            Parent = parent;
        }

        /// <summary>
        /// Creates a new scope by evaluating this context's underlying node.
        /// </summary>
        /// <param name="parent">The parent scope that will be inherited from.</param>
        /// <returns>The newly created scope, or the parent scope if no new scope was created.</returns>
        public async Task<IExpressionScope> CreateScope(IExpressionScope parent)
        {
            IValue value = await OperandNode.Evaluate(parent, WorkflowVariableLiteralAdapter.Instance);
            // Values that cannot open a scope leave the caller's scope unchanged, so callers may
            // get back the same instance they passed in.
            if (value.CanCreateScope)
            {
                return value.CreateScope(parent);
            }
            else
            {
                return parent;
            }
        }

        internal ExpressionContext ChildContext(OperandNode context)
        {
            return new ExpressionContext(context, this);
        }

        /// <summary>
        /// A new root context over an empty expression is built on each access, so two reads are
        /// never the same instance.
        /// </summary>
        public static ExpressionContext Empty => new ExpressionContext(
            new ExpressionNode(Enumerable.Empty<SyntaxTreeNode>()));

        public ExpressionContext Parent { get; private set; }

        internal OperandNode OperandNode { get; set; }
    }
}
