/*
 * A statement that assigns an expression's result to a named variable. It contributes no return
 * expressions, and node discovery passes straight to the assigned expression.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Analysis;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program
{
    internal class AssignmentStatementNode : StatementNode
    {
        #region Properties
        public String VariableName { get; set; }
        public ExpressionNode Expression { get; set; }
        #endregion

        

        #region  Methods
        public override IEnumerable<ExpressionNode> AllReturnExpressions
        {
            // The iterator yields nothing, so callers get an empty sequence, not null.
            get { yield break; }
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ElbeRix.Flow.Engine.Scripting.Analysis.ExpressionContext context)
        {
            return this.Expression.FindAllNodes(context);
        }

        #endregion
    }
}
