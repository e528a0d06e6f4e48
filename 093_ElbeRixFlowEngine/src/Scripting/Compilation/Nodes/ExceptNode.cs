/*
 * Defines the EXCEPT construct. It evaluates a source operand and a record expression, then hands
 * both values to the scope's function library as the "remove" function. The result of that call is
 * the node's value. The node reports itself untranslatable, and node discovery walks both
 * sub-expressions.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    using Framework.Util;
    using Scripting.Analysis;
    using Scripting.Runtime;
    using Scripting.Translation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class
        ExceptNode
            :
            OperandNode
    {
        public OperandNode
            SourceExpressionNode
        {
            get; set;
        }

        public ExpressionNode
            RecordExpressionNode
        {
            get; set;
        }

        public override async ValueTask<IValue> Evaluate( IExpressionScope scope, ILiteralAdapter adapter )
        {
            // A fresh function library is created from the scope on every evaluation.
            IFunctionLibrary functionLibrary = scope.CreateFunctionLibrary();

            // The source is evaluated and placed first, and the record second. The function
            // receives them as positional value parameters in that order.
            return
                await functionLibrary.ExecuteFunction( "remove", new List<FunctionParameter>
                {
                    new
                        ValueParameter( await this.SourceExpressionNode.Evaluate( scope, adapter ) ),
                    new
                        ValueParameter( await this.RecordExpressionNode.Evaluate( scope, adapter ) )
                } );
        }

        /// <summary>
        /// Yields only the descendants of the two sub-expressions, source first, not the
        /// sub-expression nodes themselves.
        /// </summary>
        public override IEnumerable<ContextualizedNode> FindAllNodes( ExpressionContext context )
        {
            return this.SourceExpressionNode.FindAllNodes( context )
                .Concat( this.RecordExpressionNode.FindAllNodes( context ) );
        }

        public override Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            return Task.FromResult( false );
        }

        public override string Description
        {
            get
            {
                return "except clause";
            }
        }
    }
}
