using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program.Expression;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Compilation.Nodes.Program
{
    /// <summary>
    /// Shares its shape with DeclarationStatementNode; only the node type tells an assignment from
    /// a declaration.
    /// </summary>
    class AssignmentStatementNode : StatementNode
    {
        public string VariableName { get; set; }
        public ExpressionNode Expression { get; set; }
    }

    /// <summary>
    /// Break and continue carry no data; the node type alone is the statement.
    /// </summary>
    class BreakStatementNode : StatementNode
    {
    }

    /// <summary>
    /// Represents a function call
    /// </summary>
    class CallNode : StatementNode
    {
        /// <summary>
        /// Gets the function call.
        /// </summary>
        public FunctionCallNode FunctionCall { get; set; }
    }

    class ContinueStatementNode : StatementNode
    {
    }

    /// <summary>
    /// Represents a if/then/else-if/then/else sequence.
    /// </summary>
    class ConditionalBlockNode : StatementNode
    {
        public ConditionalBlockNode()
        {
            // ElseIf starts as an empty list so clauses can be added directly, while If and Else
            // start null; a null Else means there is no else clause.
            ElseIf = new List<ElseIfNode>();
        }

        /// <summary>
        /// Gets the if.
        /// </summary>
        public IfNode If { get; set; }
        /// <summary>
        /// Gets the else if's.
        /// </summary>
        public List<ElseIfNode> ElseIf { get; set; }
        /// <summary>
        /// Gets the else.
        /// </summary>
        public ElseNode Else { get; set; }
    }

    class DeclarationStatementNode : StatementNode
    {
        public string VariableName { get; set; }
        public ExpressionNode Expression { get; set; }
    }

    /// <summary>
    /// Represents the syntax of an "else if" clause with an expression as predicate.
    /// </summary>
    class ElseIfNode
    {
        /// <summary>
        /// Gets the predicate expression.
        /// </summary>
        /// <value>
        /// The expression.
        /// </value>
        public ExpressionNode Expression { get; set; }
        /// <summary>
        /// Gets the statements in the clasue.
        /// </summary>
        public List<StatementNode> Then { get; set; }
    }

    /// <summary>
    /// Represents the syntax of an "else" clause.
    /// </summary>
    class ElseNode
    {
        /// <summary>
        /// Gets the statements in the clasue.
        /// </summary>
        public List<StatementNode> Then { get; set; }
    }

    class ErrorStatementNode : StatementNode
    {
        public ExpressionNode ErrorExpression { get; set; }
    }

    /// <summary>
    /// Body is not initialized here, so it stays null until the creator sets it.
    /// </summary>
    class ForEachStatementNode : StatementNode
    {
        public string IteratorName { get; set; }
        public ExpressionNode SetExpression { get; set; }

        public List<StatementNode> Body { get; set; }
    }
    /// <summary>
    /// Represents the syntax of an "if" clause with an expression as predicate.
    /// </summary>
    class IfNode
    {
        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        /// <value>
        /// The expression.
        /// </value>
        public ExpressionNode Expression { get; set; }
        /// <summary>
        /// Gets the statements in the clause.
        /// </summary>
        public List<StatementNode> Then { get; set; }
    }

    class ParserErrorNode : StatementNode
    {
        public System.Exception ParserError { get; set; }
    }

    /// <summary>
    /// Represents a return statement.
    /// </summary>
    class ReturnStatementNode : StatementNode
    {
        /// <summary>
        /// Gets or sets the return expression.
        /// </summary>
        /// <value>
        /// The return expression.
        /// </value>
        public ExpressionNode ReturnValue { get; set; }
    }

    abstract class StatementNode
    {
        /// <summary>
        /// The class is abstract and the constructor protected, so only the derived statement types
        /// can be instantiated.
        /// </summary>
        protected StatementNode()
        {
        }
    }
}
