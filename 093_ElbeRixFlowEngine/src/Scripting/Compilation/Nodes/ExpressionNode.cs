/*
 * Defines an expression stored as a flat array of child nodes in postfix order: operands first,
 * with each operator after the operands it consumes. Evaluation and translation both walk that
 * array with a stack. Each operand pushes a value, a unary operator pops one value, and a binary
 * operator pops two and pushes the result. An empty expression yields the adapter's "nothing"
 * value, and a lone symbol takes a direct path. When the expression has no OR operators,
 * evaluation can stop early on a false AND.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    using Framework.Util;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Scripting.Analysis;
    using Scripting.Designtime;
    using Scripting.Runtime;
    using Scripting.Translation;

    public class
        ExpressionNode : OperandNode
    {
        /// <summary>
        /// Null until the first complex evaluation, which computes it once and caches it.
        /// </summary>
        private bool? _containsAnyOrs;

        public
            ExpressionNode(
            IEnumerable<SyntaxTreeNode> children )
        {
            // The children are copied into an array, so later changes to the source sequence do
            // not affect the node.
            ChildNodes = children.ToArray();
        }

        public ExpressionNode()
            : this( Enumerable.Empty<SyntaxTreeNode>() )
        {
        }

        public
            ExpressionNode(
            SyntaxTreeNode child )
            : this( Enumerable.Repeat( child, 1 ) )
        {
        }

        public SyntaxTreeNode[] ChildNodes
        {
            get; private set;
        }

        public override ValueTask<IValue> Evaluate( IExpressionScope scope, ILiteralAdapter adapter )
        {
            if ( this.ChildNodes.Length == 0 ) return new ValueTask<IValue>( adapter.ConvertNothing() );

            if ( this.IsSingleVariable ) return this.EvaluateSingleVariable( scope, adapter );

            return this.EvaluateComplexExpression( scope, adapter );
        }

        internal bool IsSingleVariable
        {
            get
            {
                return this.HasSingleChild<SymbolNode>();
            }
        }

        internal bool HasSingleChild<T>() where T : SyntaxTreeNode
        {
            return ChildNodes.Length == 1 && ChildNodes[0] is T;
        }

        internal T GetSingleChild<T>() where T : SyntaxTreeNode
        {
            // Returns the first child cast to T, or null if the cast fails or there are no
            // children. The child count is not checked.
            return ChildNodes.FirstOrDefault() as T;
        }

        internal bool TryGetSingleVariable( out string name )
        {
            if ( this.IsSingleVariable )
            {
                name = this.GetSingleChild<SymbolNode>().SymbolName;
                return true;
            }

            name = null;
            return false;
        }

        /// <summary>
        /// Each operand child is reduced first if it can be, using the same adapter for both the
        /// forward and reverse roles, and then asked whether it can translate. Operator children
        /// are checked separately. Both groups must pass, and an empty group counts as passing.
        /// </summary>
        public override async Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            var childrenCanTranslateNodes =
                ( await ( await this.ChildNodes.OfType<OperandNode>().SelectAsync( async n=>
                {
                    if ( await n.CanReduce( scope, translator ) )
                        return await n.Reduce( scope, TrinketLiteralAdapter.Instance, TrinketLiteralAdapter.Instance );
                    return n;
                } ) ).SelectAsync( n => n.CanTranslate( translator, scope ) ) ).All( n => n );

            var childrenCanTranslateOperator =
                this.ChildNodes.OfType<OperatorNode>()
                    .All( n => n.CanTranslate( translator ) );

            return childrenCanTranslateNodes && childrenCanTranslateOperator;
        }

        public override async ValueTask<T> Translate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            // For children [a, b, -], a and b are pushed. Then right=b and left=a are popped, and
            // translate(left, right) is pushed, giving one value on the stack.
            var stack = new Stack<T>( this.ChildNodes.Length );

            // At runtime the adapter is the one also used for translation checks. At design time
            // it is the workflow-variable adapter. Either one reaches Reduce as the reverse
            // adapter only if it implements IReverseLiteralAdapter; otherwise null is passed.
            var translationAdapter = scope.IsRuntime
                ? (ILiteralAdapter) TrinketLiteralAdapter.Instance
                : WorkflowVariableLiteralAdapter.Instance;

            foreach ( var child in ChildNodes )
            {
                var operandNode = child as OperandNode;
                if ( operandNode != null )
                {
                    if( await operandNode.CanReduce( scope, translator ) )
                        operandNode = await operandNode.Reduce( scope, translationAdapter, translationAdapter as IReverseLiteralAdapter );

                    stack.Push( await operandNode.Translate( translator, scope ) );
                }
                else
                {
                    var operatorNode = child as OperatorNode;
                    if ( operatorNode != null )
                        if ( operatorNode.IsUnary )
                            stack.Push( operatorNode.Translate( translator, stack.Pop() ) );
                        else
                        {
                            var right = stack.Pop();
                            var left = stack.Pop();
                            stack.Push( operatorNode.Translate( translator, left, right ) );
                        }
                }
            }

            // With no children, default(T) is returned.
            return stack.Count > 0 ? stack.Pop() : default( T );
        }

        private async ValueTask<IValue> EvaluateComplexExpression( IExpressionScope scope, ILiteralAdapter adapter )
        {
            if ( !this._containsAnyOrs.HasValue )
                this._containsAnyOrs =
                    this.ChildNodes.OfType<OperatorNode>()
                        .Any( c => c.Operator == OperatorNode.OperatorType.Or );

            var stack = new Stack<IValue>( this.ChildNodes.Length );

            foreach ( var child in ChildNodes )
            {
                var operandNode = child as OperandNode;
                if ( operandNode != null )
                {
                    stack.Push( await operandNode.Evaluate( scope, adapter ) );
                }
                else
                {
                    var operatorNode = child as OperatorNode;
                    if ( operatorNode != null )
                    {
                        if ( operatorNode.IsUnary )
                        {
                            stack.Push( operatorNode.EvaluateUnary( stack.Pop() ) );
                        }
                        else
                        {
                            // The value popped first is the right operand. For [a, b, -], minuend
                            // holds b and subtrahend holds a, so EvaluateBinary receives (a, b),
                            // left operand first.
                            var minuend = stack.Pop();
                            var subtrahend = stack.Pop();
                            var result = await operatorNode.EvaluateBinary( subtrahend, minuend );
                            stack.Push( result );

                            // Short-circuit: with no OR anywhere, a false AND followed only by
                            // AND operators makes the whole result false. The loop stops and
                            // returns that false value, and the remaining children are skipped.
                            if ( this._containsAnyOrs.HasValue && !this._containsAnyOrs.Value && !result.IsTruthy &&
                                 operatorNode.Operator == OperatorNode.OperatorType.And &&
                                 this.ChildNodes.SkipWhile( c => !ReferenceEquals( c, child ) ).Skip( 1 )
                                     .OfType<OperatorNode>().All( c => c.Operator == OperatorNode.OperatorType.And ) )
                                break;
                        }
                    }
                }
            }

            // After an early break, the top of the stack is the false AND result that stopped the
            // loop.
            return stack.Count > 0 ? stack.Pop() : null;
        }

        private ValueTask<IValue> EvaluateSingleVariable( IExpressionScope scope, ILiteralAdapter adapter )
        {
            // This guard repeats the check made in Evaluate, so the method is safe when called
            // directly.
            if ( !this.IsSingleVariable )
                throw new System.InvalidOperationException( "The expression is not a single variable" );
            return ( this.ChildNodes[0] as SymbolNode ).Evaluate( scope, adapter );
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(
            ExpressionContext context )
        {
            // Only operand children are reported, each with this expression as its parent,
            // followed by its own descendants under a child context. Operators are skipped.
            foreach ( var child in this.ChildNodes.OfType<OperandNode>() )
            {
                yield return new ContextualizedNode( child, this );

                var childContext = context.ChildContext( child );

                foreach ( var childOfChild in child.FindAllNodes( childContext ) ) yield return childOfChild;
            }
        }

        public void AddChildren( IEnumerable<SyntaxTreeNode> nodes )
        {
            // The appended nodes are added after the existing ones, so they must continue the
            // postfix sequence.
            this.ChildNodes = this.ChildNodes.Concat( nodes ).ToArray();
        }

        public override bool IsEmpty
        {
            get
            {
                return this.ChildNodes.Length == 0;
            }
        }

        public override string Description
        {
            get
            {
                return "expression";
            }
        }
    }
}
