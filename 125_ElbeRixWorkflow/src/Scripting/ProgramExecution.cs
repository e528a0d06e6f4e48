/*
 * Interprets a compiled list of statements against an outer expression scope, walking the
 * statement tree recursively. Each block runs in its own child scope, so declarations stay local
 * to the block while assignments can reach outward. Statements report how they ended through a
 * small result object. A return, break or continue stops the current block at once and is passed
 * up until a loop or the top level consumes it. Host functions are added as variables on the
 * outermost program scope before Execute is called.
 */
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Workflow.Scripting
{
    internal class ProgramExecution
    {
        IReadOnlyList<StatementNode> statements;
        ILiteralAdapter adapter;
        ProgramExecutionScope scope;

        public ProgramExecution(IReadOnlyList<StatementNode> statements, IExpressionScope scope, ILiteralAdapter adapter)
        {
            this.statements = statements;
            this.adapter = adapter;
            // Wrapping the outer scope gives a root level that host functions are added to and
            // that every block scope chains back to.
            this.scope = new ProgramExecutionScope(scope);

        }

        public void AddFunction(string functionName, IEnumerable<string> argumentNames, Func<IReadOnlyDictionary<string, Trinket>, Trinket> callback)
        {
            // The function is stored as an ordinary variable, so a second function with the same
            // name makes the dictionary add throw; no design-time check delegate is supplied.
            scope.AddVariable(functionName, new ExternalFunctionValue(argumentNames, null, callback));
        }

        public IValue Execute()
        {
            var result = Execute(this.statements, this.scope);

            // Only an explicit return yields a value; running off the end, or a break or continue
            // outside any loop, yields the adapter's nothing value.
            if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return)
                return result.ReturnValue;
            else
                return this.adapter.ConvertNothing();
        }

        /// <summary>
        /// Tells the caller how a block ended; ReturnValue is set only for Return.
        /// </summary>
        private class StatementExecutionResult
        {
            public enum StatementExecutionResultType
            {
                None = 0,
                Return = 1,
                Break = 2,
                Continue = 3
            }

            public StatementExecutionResult(StatementExecutionResultType resultType, IValue returnValue)
            {
                ResultType = resultType;
                ReturnValue = returnValue;
            }

            public StatementExecutionResultType ResultType { get; private set; }
            public IValue ReturnValue { get; private set; }
        }

        private StatementExecutionResult Execute(IReadOnlyList<StatementNode> statements, IExpressionScope parent)
        {
            // A fresh scope is made per block, so a variable declared inside an if branch or loop
            // body is gone once that block ends.
            var runScope = new ProgramExecutionScope(parent);

            if (!statements.Any())
                return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);

            for (int i = 0; i < statements.Count; ++i)
            {
                var statement = statements[i];

                if (statement is DeclarationStatementNode)
                {
                    var node = statement as DeclarationStatementNode;
                    // A declaration adds to this block's scope and throws if the name is already
                    // declared at this level; each statement gets its own RuntimeFunctions over
                    // the current scope.
                    runScope.AddVariable(node.VariableName, node.Expression.Evaluate(runScope, new RuntimeFunctions(runScope, adapter), adapter));
                }
                else if (statement is AssignmentStatementNode)
                {
                    var node = statement as AssignmentStatementNode;
                    // An assignment updates the nearest enclosing declaration and throws if no
                    // program scope in the chain has the name.
                    runScope.SetVariable(node.VariableName, node.Expression.Evaluate(runScope, new RuntimeFunctions(runScope, adapter), adapter));
                }
                else if (statement is CallNode)
                {
                    var node = (statement as CallNode).FunctionCall;
                    node.Evaluate(runScope, new RuntimeFunctions(runScope, adapter), adapter);
                }
                else if (statement is ParserErrorNode)
                {
                    throw (statement as ParserErrorNode).ParserError;
                }
                else if (statement is ErrorStatementNode)
                {
                    var errorExpression = (statement as ErrorStatementNode).ErrorExpression;
                    var errorValue = errorExpression.Evaluate(runScope, new RuntimeFunctions(runScope, adapter), adapter) as TrinketValueObject;

                    // If a script error's value is not a trinket that converts to a string, a
                    // generic message is used instead.
                    if (errorValue == null || !errorValue.Trinket.CanConvert<StringTrinket>())
                        throw new ProgramExecutionException("Unspecified error");
                    else
                        throw new ProgramExecutionException(errorValue.Trinket.Convert<StringTrinket>().Value);

                }
                else if (statement is ReturnStatementNode)
                {
                    var node = statement as ReturnStatementNode;
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.Return, node.ReturnValue.Evaluate(runScope, new RuntimeFunctions(runScope, adapter), adapter));
                }
                else if (statement is ContinueStatementNode)
                {
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.Continue, null);
                }
                else if (statement is BreakStatementNode)
                {
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.Break, null);
                }
                else if (statement is ConditionalBlockNode)
                {
                    var node = statement as ConditionalBlockNode;

                    var result = ExecuteConditionalBlock(node, runScope);

                    // A return, break or continue from inside the chosen branch ends this block
                    // too and passes the signal up.
                    if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
                        return result;
                }
                else if (statement is ForEachStatementNode)
                {
                    var node = statement as ForEachStatementNode;

                    var result = this.ExecuteForEach(node, runScope);

                    // Only a return or a continue can come back from a loop here, because
                    // ExecuteForEach turns a break into None.
                    if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
                        return result;
                }
                else
                    continue;
            }

            return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
        }

        private StatementExecutionResult ExecuteConditionalBlock(ConditionalBlockNode node, ProgramExecutionScope parentScope)
        {
            // Conditions are evaluated against the caller's scope, but their RuntimeFunctions are
            // built over the root program scope rather than that scope.
            if (node.If.Expression.Evaluate(parentScope, new RuntimeFunctions(this.scope, this.adapter), this.adapter).IsTruthy)
            {
                return this.Execute(node.If.Then, parentScope);
            }
            else
            {
                // Else-if conditions are tried in order, and the first truthy one wins; the later
                // ones are not evaluated.
                if (node.ElseIf.Any())
                {
                    foreach (var elseIf in node.ElseIf)
                    {
                        if (elseIf.Expression.Evaluate(parentScope, new RuntimeFunctions(this.scope, this.adapter), this.adapter).IsTruthy)
                        {
                            return this.Execute(elseIf.Then, parentScope);
                        }
                    }
                }

                if (node.Else != null)
                {
                    return this.Execute(node.Else.Then, parentScope);
                }
                else
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
            }
        }

        private StatementExecutionResult ExecuteForEach(ForEachStatementNode node, ProgramExecutionScope parentScope)
        {
            // The set expression is evaluated only once, before the loop starts.
            var set = node.SetExpression.Evaluate(parentScope, new RuntimeFunctions(this.scope, this.adapter), this.adapter);

            foreach (var value in set.Iterate())
            {
                // Each item gets a new sub-scope holding only the iterator variable, so
                // declarations made in one pass do not carry into the next.
                var subScope = new ProgramExecutionScope(parentScope);
                subScope.AddVariable(node.IteratorName, value);

                var result = this.Execute(node.Body, subScope);

                if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return)
                    return result;

                // A break ends the loop and is consumed here, while a continue falls through to
                // the next item. For example, if an if inside the body hits continue on item 1,
                // the body returns Continue and the loop moves on to item 2.
                if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Break)
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
            }

            return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
        }
    }

    /// <summary>
    /// Raised for errors that the script itself throws through an error statement.
    /// </summary>
    public class ProgramExecutionException : Exception
    {
        public ProgramExecutionException(string message)
            : base(message)
        {

        }
    }
}
