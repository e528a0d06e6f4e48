/*
 * Runs a parsed script by walking its statement nodes in order. Each statement list runs in a
 * fresh child scope, so declarations inside a block vanish when the block ends, while assignments
 * reach outward through the scope chain. Return, break and continue travel back up as result
 * objects rather than exceptions: loops absorb break, and return climbs to the top-level Execute.
 * Host callbacks registered with AddFunction live in the root scope, so they must be added before
 * Execute runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using ElbeRix.Workflow.Scripting.Runtime;

namespace ElbeRix.Workflow.Scripting
{
    class ProgramExecution
    {
        /// <summary>
        /// Tells the enclosing statement list why a nested list stopped, so it can stop too or
        /// carry on.
        /// </summary>
        class StatementExecutionResult
        {
            public enum StatementExecutionResultType
            {
                /// <summary>
                /// The list ran to its end, so the caller keeps going with its next statement.
                /// </summary>
                None,
                Return,
                Break,
                /// <summary>
                /// Only ForEach reacts to this by going to its next item; elsewhere it propagates
                /// upward like the other non-None kinds.
                /// </summary>
                Continue
            }

            public StatementExecutionResult(StatementExecutionResultType resultType, IValue returnValue) 
            {
                ResultType = resultType;
                ReturnValue = returnValue;
            }

            public StatementExecutionResultType ResultType { get; private set; }

            public IValue ReturnValue { get; private set; }
        }

        IReadOnlyList<StatementNode> statements;
        ILiteralAdapter adapter;
        /// <summary>
        /// Root scope wrapping the caller's scope; AddFunction writes here and every top-level run
        /// starts beneath it.
        /// </summary>
        ProgramExecutionScope scope;

        public ProgramExecution(IReadOnlyList<StatementNode> statements, IExpressionScope scope, ILiteralAdapter adapter)
        {
            this.statements = statements;
            this.adapter = adapter;
            this.scope = new ProgramExecutionScope(scope);
        }

        public void AddFunction(string functionName, IEnumerable<string> argumentNames, Func<IReadOnlyDictionary<string, Trinket>, Trinket> callback)
        {
            // Declared like a variable, so a script declaration of the same name in a child scope
            // shadows it rather than clashing with it.
            scope.AddVariable(functionName, new ExternalFunctionValue(argumentNames, null, callback));
        }

        public IValue Execute()
        {
            StatementExecutionResult result = Execute(statements, scope);

            // A break or continue that reaches the top level ends the script like running off the
            // end, so it yields the adapter's nothing value.
            if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return)
            {
                return result.ReturnValue;
            }

            return adapter.ConvertNothing();
        }

        StatementExecutionResult Execute(IReadOnlyList<StatementNode> statements, IExpressionScope parent)
        {
            // A new scope per call lets a block redeclare a name from an outer block; duplicates
            // within one block still fail on the dictionary add.
            ProgramExecutionScope localScope = new ProgramExecutionScope(parent);

            // An empty list stops here with None, so an empty loop body or branch has no effect.
            if (!statements.Any())
            {
                return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
            }

            for (int i = 0; i < statements.Count; i++)
            {
                StatementNode statement = statements[i];

                if (statement is DeclarationStatementNode)
                {
                    DeclarationStatementNode declaration = statement as DeclarationStatementNode;
                    // AddVariable throws if this block already declared the name, e.g. two
                    // declarations of x in one list.
                    localScope.AddVariable(
                        declaration.VariableName,
                        declaration.Expression.Evaluate(localScope, new Runtime.RuntimeFunctions(localScope, adapter), adapter)
                    );
                }
                else if (statement is AssignmentStatementNode)
                {
                    AssignmentStatementNode assignment = statement as AssignmentStatementNode;
                    // SetVariable searches outward, so an assignment inside a loop body updates
                    // the outer variable that survives between iterations.
                    localScope.SetVariable(
                        assignment.VariableName,
                        assignment.Expression.Evaluate(localScope, new RuntimeFunctions(localScope, adapter), adapter)
                    );
                }
                else if (statement is CallNode)
                {
                    CallNode call = statement as CallNode;
                    // The call's return value is discarded; only its side effects matter.
                    call.FunctionCall.Evaluate(localScope, new RuntimeFunctions(localScope, adapter), adapter);
                }
                else if (statement is ParserErrorNode)
                {
                    // Parse failures are stored in the tree and only surface when execution
                    // reaches that statement, so the statements before it still run.
                    throw (statement as ParserErrorNode).ParserError;
                }
                else if (statement is ErrorStatementNode)
                {
                    // The message must be a trinket convertible to a string; any other value,
                    // including a non-trinket value, gives the generic message.
                    TrinketValueObject trinketValue = (statement as ErrorStatementNode).ErrorExpression.Evaluate(localScope, new RuntimeFunctions(localScope, adapter), adapter) as TrinketValueObject;
                    if (trinketValue == null || !TrinketConvert.CanConvert<StringTrinket>(trinketValue.Trinket))
                    {
                        throw new ProgramExecutionException("Unspecified error");
                    }
                    else
                    {
                        throw new ProgramExecutionException(TrinketConvert.Convert<StringTrinket>(trinketValue.Trinket).Value);
                    }
                }
                else if (statement is ReturnStatementNode)
                {
                    // The return value is evaluated in the current block's scope, so it can see
                    // block-local variables before that scope is dropped.
                    return new StatementExecutionResult(
                        StatementExecutionResult.StatementExecutionResultType.Return,
                        (statement as ReturnStatementNode).ReturnValue.Evaluate(localScope, new RuntimeFunctions(localScope, adapter), adapter)
                    );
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
                    StatementExecutionResult result = ExecuteConditionalBlock(statement as ConditionalBlockNode, localScope);

                    // A None result means the chosen branch finished normally; anything else must
                    // be passed outward, e.g. a return inside an if inside a loop.
                    if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
                    {
                        return result;
                    }
                }
                else if (statement is ForEachStatementNode)
                {
                    StatementExecutionResult result = ExecuteForEach(statement as ForEachStatementNode, localScope);

                    if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
                    {
                        return result;
                    }
                }
            }

            // Reached when every statement completed without return, break or continue.
            return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
        }

        StatementExecutionResult ExecuteConditionalBlock(ConditionalBlockNode node, ProgramExecutionScope parentScope)
        {
            // Branches are tested in order and the first truthy condition wins; later conditions
            // are not evaluated at all.
            if (node.If.Expression.Evaluate(parentScope, new Runtime.RuntimeFunctions(scope, adapter), adapter).IsTruthy)
            {
                return Execute(node.If.Then, parentScope);
            }

            // Runs only when the if condition was falsy; each else-if behaves like the if above.
            if (node.ElseIf.Any())
            {
                foreach (ElseIfNode @elseif in node.ElseIf)
                {
                    if (@elseif.Expression.Evaluate(parentScope, new Runtime.RuntimeFunctions(scope, adapter), adapter).IsTruthy)
                    {
                        return Execute(@elseif.Then, parentScope);
                    }
                }
            }

            // The else branch runs only when no earlier condition was truthy; without one, nothing
            // runs and None is returned.
            if (node.Else != null)
            {
                return Execute(node.Else.Then, parentScope);
            }

            return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
        }

        StatementExecutionResult ExecuteForEach(ForEachStatementNode node, ProgramExecutionScope parentScope)
        {
            // The set expression is evaluated once; Iterate on a value that cannot be iterated
            // throws here.
            foreach (IValue value in node.SetExpression.Evaluate(parentScope, new RuntimeFunctions(scope, adapter), adapter).Iterate())
            {
                // A fresh scope per item holds the iterator variable, so a body declaration does
                // not clash on the next pass.
                ProgramExecutionScope localScope = new ProgramExecutionScope(parentScope);
                localScope.AddVariable(node.IteratorName, value);

                StatementExecutionResult result = Execute(node.Body, localScope);

                // Return leaves the loop and carries its value outward unchanged.
                if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return)
                {
                    return result;
                }

                // Break stops the loop, and the outer list resumes as if the loop had finished;
                // continue falls through to the next item.
                if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Break)
                {
                    return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
                }
            }

            return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
        }
    }
}
