/*
 * Defines a CASE expression node: a list of WHEN clauses, each a condition and a result
 * expression, plus a default expression. At runtime it evaluates to the result of the first clause
 * whose condition is truthy. At design time it evaluates nothing conditionally. Instead it checks
 * the shape of the construct and returns the first result as a representative value. The node
 * never reports itself translatable, so it is always evaluated rather than translated.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    using Framework.Util;
    using Model.Variables;
    using Scripting.Analysis;
    using Scripting.Designtime;
    using Scripting.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Scripting.Translation;

    public class
        CaseNode
            :
            OperandNode
    {
        public CaseNode()
        {
            Cases = new List<WhenClause>();
        }

        public IList<WhenClause>
            Cases
        {
            get; private set;
        }

        public ExpressionNode
            DefaultCaseExpression
        {
            get; set;
        }

        /// <summary>
        /// Clauses are tried in list order and the first truthy condition wins. Conditions and
        /// results after it are never evaluated, and the default runs only when no condition
        /// matches.
        /// </summary>
        public override async ValueTask<IValue> Evaluate( IExpressionScope scope, ILiteralAdapter adapter )
        {
            if ( !scope.IsRuntime ) return await this.GetDesigntimeValue( scope, adapter );

            foreach ( var clause in this.Cases )
                if ( ( await clause.ConditionExpression.Evaluate( scope, adapter ) ).IsTruthy )
                    return await clause.ResultExpression.Evaluate( scope, adapter );

            return await this.DefaultCaseExpression.Evaluate( scope, adapter );
        }

        private async Task<IValue> GetDesigntimeValue( IExpressionScope scope, ILiteralAdapter adapter )
        {
            // At design time every condition must evaluate to a variable value holding a simple
            // variable. Otherwise a SyntaxException is raised before any result is looked at.
            if (
                !( await this.Cases.SelectAsyncValue( c => c.ConditionExpression.Evaluate( scope, adapter ) ) ).All(
                    c => c.IsVariable() && c.AsVariable().Variable.IsSimple() ) )
                throw new SyntaxException(
                    "All condition expressions of a CASE construction must return simple values." );

            // And appends the default expression after the clause results. With two clauses, the
            // list therefore holds three values, in clause order followed by the default.
            var results = ( await this.Cases.Select( c => c.ResultExpression ).And( this.DefaultCaseExpression )
                    .SelectAsyncValue( e => e.Evaluate( scope, adapter ) ) )
                .Select( r => r as WorkflowVariableValue ).ToList();

            if ( results.Any( v => v == null ) )
                throw new SyntaxException(
                    "All results of CASE expression must be a variable." );

            var firstResultValue = results.First();
            // Types are compared against the first result, which is the first clause's result, or
            // the default's if there are no clauses.
            if ( results.Any( v => v.Variable.Type != firstResultValue.Variable.Type ) )
                throw new Exception(
                    "All results of a CASE expression must be the same type." );

            // For complex results, each later value's contents are compared with the first. A
            // single mismatch rejects the whole expression.
            if ( firstResultValue.Variable.IsComplex() &&
                 results.Skip( 1 ).Any( v =>
                     !WorkflowVariable.AreComplexContentsEqual( firstResultValue.Variable.AsComplex(),
                         v.Variable.AsComplex() ) ) )
                throw new SyntaxException(
                    "All values returned by a CASE expression must have the same fields" );

            return firstResultValue;
        }

        /// <summary>
        /// Yields the descendants of each clause's condition and then its result, followed by the
        /// default's descendants.
        /// </summary>
        public override IEnumerable<ContextualizedNode> FindAllNodes( ExpressionContext context )
        {
            return this.Cases.SelectMany( c => c.ConditionExpression.FindAllNodes( context )
                    .Concat( c.ResultExpression.FindAllNodes( context ) ) )
                .Concat( this.DefaultCaseExpression.FindAllNodes( context ) );
        }

        public override Task<bool> CanTranslate<T>( IExpressionTranslator<T> translator, IExpressionScope scope )
        {
            return Task.FromResult( false );
        }

        public override string Description
        {
            get
            {
                return "case expression";
            }
        }

        public class
            WhenClause
        {
            public ExpressionNode
                ConditionExpression
                {
                get; set;
            }

            public ExpressionNode
                ResultExpression
                {
                get; set;
            }
        }
    }
}
