/*
 * Defines a node for member access on an operand, as in container.member. Evaluation first
 * evaluates the container node, then asks the resulting value for the named member through Dot.
 * The node reports itself untranslatable, and node discovery exposes the container and everything
 * beneath it.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Scripting.Analysis;
    using Scripting.Runtime;
    using Scripting.Translation;

    public class
        DotAccessorNode
            : OperandNode
    {
        public DotAccessorNode( string memberName, OperandNode container )
        {
            // Only the member name is validated here. The container is stored as given.
            if ( string.IsNullOrEmpty( memberName ) )
                throw new ArgumentException( "'memberName' must not be null or empty", "memberName" );

            ContainerNode = container;

            MemberName = memberName;
        }

        public OperandNode
            ContainerNode
        {
            get;
            set;
        }

        public string
            MemberName
        {
            get;
            private set;
        }

        public override async ValueTask<IValue> Evaluate( IExpressionScope scope, ILiteralAdapter adapter )
        {
            ValueTask<IValue> containerValue = this.ContainerNode.Evaluate( scope, adapter );

            // The variable is reused: it first holds the container's pending value, then the
            // pending result of Dot on that value.
            containerValue = ( await containerValue ).Dot( this.MemberName );

            return await containerValue;
        }

        public override Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            return Task.FromResult( false );
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes( ExpressionContext context )
        {
            // The container itself is yielded first, without a parent, and then its descendants
            // under the same context.
            yield return new ContextualizedNode( this.ContainerNode );
            foreach ( var child in this.ContainerNode.FindAllNodes( context ) )
                yield return child;
        }

        public override string Description
        {
            get
            {
                return "dot accessor";
            }
        }
    }
}
