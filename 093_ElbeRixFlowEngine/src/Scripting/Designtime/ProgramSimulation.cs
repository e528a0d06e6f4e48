/*
 * Checks a parsed statement list at design time by walking its statements against simulated scopes
 * instead of running them, and collects every problem found as a SimulationError rather than
 * stopping at the first one. Simulate enters SimulateStatements with the root scope. Each
 * statement list gets its own ProgramExecutionScope chained to its parent, so names declared
 * inside a block or loop body are not visible after it. All branches of a conditional are
 * simulated, and a foreach body is simulated once with the iterator bound to the first element of
 * the set. Return outcomes travel upward as StatementSimulationResult values, and the shared
 * errors list decides whether Simulate reports Error.
 */
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Model.Variables;
    using Compilation;
    using Compilation.Nodes;
    using Compilation.Nodes.Program;
    using StatementNode = Compilation.Nodes.Program.StatementNode;

    /// <summary>
    /// Acts as a simulation for program execution.
    /// </summary>
    internal class ProgramSimulation
    {
        #region Private fields

        /// <summary>
        /// Separates a type mismatch from a same-typed value whose complex contents differ, so that
        /// assignment checking can report each case with its own message.
        /// </summary>
        private enum ValueEqualityCheckResult
        {
            Equal,
            UnequalTypes,
            UnequalStructures,
        }
        
        private readonly StatementNode[] statements;
        private readonly ProgramExecutionScope rootScope;
        private readonly ILiteralAdapter adapter;
        /// <summary>
        /// Shared by every recursive call and by the error callback handed to user function
        /// simulation; it is only ever appended to.
        /// </summary>
        private readonly List<SimulationError> errors = new List<SimulationError>();

        #endregion

        /// <summary>
        /// Creates a new program simulation.
        /// </summary>
        /// <param name="statements">A list of statements that compose the program.</param>
        /// <param name="scope">The scope which serves as a simulated root scope. This must return the simulated return type
        /// for every function call.</param>
        /// <param name="adapter">The object to use to parse literals. This is necessary to run so it can differentiate between strings and numbers.</param>
        public ProgramSimulation(IEnumerable<StatementNode> statements, IExpressionScope scope, ILiteralAdapter adapter)
        {
            this.rootScope = new ProgramExecutionScope(scope, false);
            // Copied once into an array, so a lazy source sequence is enumerated a single time.
            this.statements = statements.ToArray();
            this.adapter = adapter;
        }

        /// <summary>
        /// Any error recorded anywhere in the walk turns the outcome into Error, even when the
        /// top-level result was a Return; otherwise the top-level None or Return result is passed
        /// through.
        /// </summary>
        public async Task<StatementSimulationResult> Simulate()
        {
            var result = await SimulateStatements(this.statements, rootScope);
            if (this.errors.Any())
            {
                return StatementSimulationResult.Error();
            }

            return result;
        }

        /// <summary>
        /// A collection of errors that were spotted in the program.
        /// </summary>
        public IEnumerable<SimulationError> Errors
        {
            get { return errors; }
        }

        /// <summary>
        /// Dispatches each node by testing its type in a fixed order, and the first match handles
        /// it. A return does not end the loop: the statements after it are still checked, and a
        /// later return overwrites ReturnValue. A node of any type not listed here throws
        /// NotImplementedException, which is not caught and escapes Simulate.
        /// </summary>
        private async Task<StatementSimulationResult> SimulateStatements(IEnumerable<StatementNode> statements, IExpressionScope parentScope)
        {
            // A fresh child scope per list means declarations made here disappear once the list is
            // finished, while the parent's names stay resolvable.
            var scope = new ProgramExecutionScope(parentScope, false);
            var result = StatementSimulationResult.None();

            foreach (var node in statements)
            {
                var declarationStatement = node as DeclarationStatementNode;
                if (declarationStatement != null)
                {
                    await SimulateDeclarationStatement(declarationStatement, scope);
                    continue;
                }

                if (node is ErrorStatementNode)
                {
                    // Ignore it.
                    continue;
                }

                var assignmentStatement = node as AssignmentStatementNode;
                if (assignmentStatement != null)
                {
                    await SimulateAssignmentStatementNode(assignmentStatement, scope);
                    continue;
                }
                
                // Each body is simulated exactly once in straight-line order, so break and
                // continue have nothing to change.
                if (node is BreakStatementNode || node is ContinueStatementNode)
                {
                    continue;
                }

                var callStatement = node as CallNode;
                if (callStatement != null)
                {
                    await SimulateCallStatement(callStatement, scope);
                    continue;
                }

                var parserErrorNode = node as ParserErrorNode;
                if (parserErrorNode != null)
                {
                    // Parse failures are reported through the same error list, using the parser's
                    // own message.
                    errors.Add(new SimulationError(parserErrorNode.ParserError.Message, parserErrorNode));
                    continue;
                }

                var conditionalBlockNode = node as ConditionalBlockNode;
                if (conditionalBlockNode != null)
                {
                    // Conditions are evaluated only to surface errors; their values are discarded,
                    // and the branches are simulated whether or not a condition could hold.
                    await ValidateConditionalBlockNode(scope, conditionalBlockNode);
                    var statementResult = await SimulateConditionalBlock(conditionalBlockNode, scope);
                    if (statementResult.Any(r => r.IsReturn))
                    {
                        var returnable = statementResult.Where(r => r.IsReturn);
                        var firstReturnable = returnable.First().ReturnValue;
                        // Every returning branch is compared with the first returning branch. For
                        // example, one branch returning a number and another returning text gives
                        // UnequalTypes and this error. A return value that is not a
                        // WorkflowVariableValue also compares as unequal.
                        if (!returnable.Skip(1).All(r => CheckAreValuesEqual(firstReturnable, r.ReturnValue) == ValueEqualityCheckResult.Equal))
                        {
                            errors.Add(new SimulationError("All code paths do not return the same value type.", conditionalBlockNode));
                        }
                    }

                    // Because a missing else contributes a None result, the block counts as a
                    // return only when an else exists and every branch returns. Example: if and
                    // else-if both return, no else, giving [Return, Return, None]; the type check
                    // above still runs, but the list result is not marked as a return.
                    if (statementResult.All(r => r.IsReturn))
                    {
                        result.Type = StatementSimulationResult.ResultType.Return;
                        // The first branch's value stands for the block, which the check above has
                        // compared with the others.
                        result.ReturnValue = statementResult.First().ReturnValue;
                    }

                    continue;
                }

                var typeDeclarationStatementNode = node as TypeDeclarationStatementNode;
                if (typeDeclarationStatementNode != null)
                {
                    var type = typeDeclarationStatementNode.Evaluate(scope);
                    // Types share the scope's name table with variables, keyed by the declared
                    // type name.
                    scope.AddVariable(typeDeclarationStatementNode.TypeName, type);
                    continue;
                }

                var forEach = node as ForEachStatementNode;
                if (forEach != null)
                {
                    var loopResult = await SimulateForEachLoop(forEach, scope);
                    // Only a returning body is propagated; an Error from the loop is not copied
                    // here because its error is already in the shared list.
                    if (loopResult.IsReturn)
                    {
                        result.Type = StatementSimulationResult.ResultType.Return;
                        result.ReturnValue = loopResult.ReturnValue;
                    }

                    continue;
                }

                var returnStatementNode = node as ReturnStatementNode;
                if (returnStatementNode != null)
                {
                    // Set before evaluation so that the catch below can downgrade it to Error.
                    result.Type = StatementSimulationResult.ResultType.Return;
                    try
                    {
                        result.ReturnValue = await returnStatementNode.ReturnValue.Evaluate(scope, this.adapter);
                    }
                    catch (Exception e)
                    {
                        result.Type = StatementSimulationResult.ResultType.Error;
                        errors.Add(new SimulationError(e.Message, returnStatementNode));
                    }

                    continue;
                }

                throw new NotImplementedException("Unimplemented statement type.");
            }

            return result;        
        }

        /// <summary>
        /// The first condition that throws skips the remaining else-if conditions, so one block
        /// yields at most one condition error.
        /// </summary>
        private async Task ValidateConditionalBlockNode(ProgramExecutionScope scope, ConditionalBlockNode conditionalBlockNode)
        {
            try
            {
                await conditionalBlockNode.If.Expression.Evaluate(scope, this.adapter);
                foreach (var elseIfNode in conditionalBlockNode.ElseIf)
                {
                    await elseIfNode.Expression.Evaluate(scope, this.adapter);
                }
            }
            catch (Exception e)
            {
                errors.Add(new SimulationError(e.Message, conditionalBlockNode));
            }
        }

        /// <summary>
        /// Simulates a loop by binding the iterator to the first element the set yields, as a
        /// representative for checking the body. If evaluating the set or taking that element
        /// fails, for example because the set yields nothing, the loop is reported as an error and
        /// its body is not simulated.
        /// </summary>
        private async Task<StatementSimulationResult> SimulateForEachLoop(ForEachStatementNode forEach, ProgramExecutionScope parentScope)
        {
            // The iterator lives in this child scope, and SimulateStatements adds another level
            // beneath it for the body's own declarations.
            var scope = parentScope.ChildScope();
            try
            {
                // The set expression is evaluated in the parent scope, so the iterator name is not
                // in scope while the set is computed.
                var iterator = (await(await forEach.SetExpression.Evaluate(parentScope, adapter)).Iterate()).First();
                scope.AddVariable(forEach.IteratorName, iterator);
            }
            catch (Exception e)
            {
                errors.Add(new SimulationError(e.Message, forEach));
                return StatementSimulationResult.Error();
            }

            return await SimulateStatements(forEach.Body, scope);
        }

        /// <summary>
        /// Returns one result per path in the order if, each else-if, then else. When there is no
        /// else, a None placeholder stands for the path where no condition matches. Every branch
        /// body runs against the same parent scope, each in its own child scope.
        /// </summary>
        private async Task<IReadOnlyCollection<StatementSimulationResult>> SimulateConditionalBlock(ConditionalBlockNode conditionalBlock, ProgramExecutionScope scope)
        {
            var output = new List<StatementSimulationResult>();
            output.Add(await SimulateStatements(conditionalBlock.If.Then, scope));

            foreach (var elseIfNode in conditionalBlock.ElseIf)
            {
                output.Add(await SimulateStatements(elseIfNode.Then, scope));
            }

            if (conditionalBlock.Else != null)
            {
                output.Add(await SimulateStatements(conditionalBlock.Else.Then, scope));
            }
            else
            {
                output.Add(new StatementSimulationResult { Type = StatementSimulationResult.ResultType.None });
            }

            return output;
        }

        /// <summary>
        /// The call's value is discarded; only an exception from evaluation matters, and it becomes
        /// an error on this statement.
        /// </summary>
        private async Task SimulateCallStatement(CallNode callNode, ProgramExecutionScope scope)
        {
            try
            {
                await callNode.FunctionCall.Evaluate(scope, this.adapter);
            }
            catch (Exception e)
            {
                errors.Add(new SimulationError(e.Message, callNode));
            }
        }

        /// <summary>
        /// A name the scope already reports as known is rejected before evaluation, so a
        /// redeclaration produces only that one error and the expression is not checked.
        /// </summary>
        private async Task SimulateDeclarationStatement(DeclarationStatementNode declarationStatement, ProgramExecutionScope scope)
        {
            if (scope.HasVariable(declarationStatement.VariableName))
            {
                errors.Add(new SimulationError("The variable '" + declarationStatement.VariableName + "' has already been declared.", declarationStatement));
                return;
            }

            try
            {
                var result = await declarationStatement.Expression.Evaluate(scope, adapter);
                // The variable is added only if both evaluation and function simulation succeed;
                // on failure the name stays undeclared, so later uses of it produce further
                // errors.
                await SimulateDeclaredFunctions(declarationStatement, scope, adapter);
                scope.AddVariable(declarationStatement.VariableName, result);
            }
            catch (Exception e)
            {
                errors.Add(new SimulationError(e.Message, declarationStatement));
            }
        }

        /// <summary>
        /// Checks, in order, that the name is declared, that it belongs to the program scope, and
        /// that it holds a variable, before comparing the new value's type and structure with the
        /// existing one. The scope keeps the declared value; the assignment only checks
        /// compatibility and never replaces the value.
        /// </summary>
        private async Task SimulateAssignmentStatementNode(AssignmentStatementNode assignmentStatement, ProgramExecutionScope scope)
        {
            if (!scope.HasVariable(assignmentStatement.VariableName))
            {
                errors.Add(new SimulationError("The variable '" + assignmentStatement.VariableName + "' must be declared using the LET statement before it can assigned a new value.", assignmentStatement));
                return;
            }

            if (!scope.HasVariableInProgramScope(assignmentStatement.VariableName))
            {
                errors.Add(new SimulationError("The variable '" + assignmentStatement.VariableName + "' can not be assigned in this scope, only variables declared in this step can be assigned.", assignmentStatement));
                return;
            }

            try
            {
                var existing = await scope.ResolveVariable(assignmentStatement.VariableName);
                if (!existing.IsVariable())
                {
                    // Thrown inside the try so that the catch below reports it with this message
                    // like any other failure.
                    throw new SyntaxException("Only variables can be reassigned.");
                }
    
                var result = await assignmentStatement.Expression.Evaluate(scope, adapter);

                // Example: a variable declared from a number and reassigned from text yields
                // UnequalTypes, and the message names both variable types.
                var definitionCheck = CheckAreValuesEqual(result, existing);
                if (definitionCheck == ValueEqualityCheckResult.UnequalTypes)
                {
                    errors.Add(new SimulationError("The variable '" + assignmentStatement.VariableName + "' was declared as a " + (existing as WorkflowVariableValue).Variable.Type + " but is reassigned as a " + (result as WorkflowVariableValue).Variable.Type + ".", assignmentStatement));
                    return;
                }

                if (definitionCheck == ValueEqualityCheckResult.UnequalStructures)
                {
                    errors.Add(new SimulationError("The variable '" + assignmentStatement.VariableName + "' reassigned with a different structure.", assignmentStatement));
                    return;
                }
            }
            catch (Exception e)
            {
                errors.Add(new SimulationError(e.Message, assignmentStatement));
            }


        }

        /// <summary>
        /// Searches the statement's node tree for function declaration nodes, evaluates each one to
        /// its function value, and simulates that body in the current scope. Errors from the body
        /// go into the shared list through the callback.
        /// </summary>
        private async Task SimulateDeclaredFunctions(StatementNode node, IExpressionScope scope, ILiteralAdapter literalAdapter)
        {

            foreach (var function in node.FindAllNodes(new ExpressionContext(new ExpressionNode())).Where(c => c.Node is FunctionDeclarationNode).Select(c => c.Node as FunctionDeclarationNode))
            {
                var f = await function.Evaluate(scope, literalAdapter) as UserFunctionValue;
                await f.Simulate(scope, literalAdapter, e => errors.Add(e), node);
            }
        }

        /// <summary>
        /// Both values must be WorkflowVariableValue with the same variable Type. If the first is a
        /// ComplexVariable, the contents of both are also compared. Any other pair counts as
        /// UnequalTypes. Example: two records of the same type whose members differ give
        /// UnequalStructures.
        /// </summary>
        private ValueEqualityCheckResult CheckAreValuesEqual(IValue a, IValue b)
        {
            if (a is WorkflowVariableValue && b is WorkflowVariableValue)
            {
                var vA = (a as WorkflowVariableValue).Variable;
                var vB = (b as WorkflowVariableValue).Variable;
                if (vA.Type != vB.Type)
                {
                    return ValueEqualityCheckResult.UnequalTypes;
                }

                if (vA is ComplexVariable)
                {
                    if (!WorkflowVariable.AreComplexContentsEqual(vA as ComplexVariable, vB as ComplexVariable))
                    {
                        return ValueEqualityCheckResult.UnequalStructures;
                    }
                }

                return ValueEqualityCheckResult.Equal;
            }

            return ValueEqualityCheckResult.UnequalTypes;
        }
    }

}
