/*
 * Checks a compiled script program at design time without running it, and collects SimulationError
 * entries instead of throwing. Simulate hands the statement list to SimulateStatements. That
 * method dispatches on each node's type and recurses into conditional branches, loop bodies and
 * the bodies of declared functions. Each block gets a fresh ProgramExecutionScope chained to the
 * scope around it. Every helper appends to the shared errors list, and Simulate turns any
 * collected error into an Error result. Return values travel back up as StatementSimulationResult,
 * so the returns of different branches can be compared for matching types.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    internal class ProgramSimulation
    {
        /// <summary>
        /// Copied to an array in the constructor, so later changes to the caller's sequence don't
        /// affect the simulation.
        /// </summary>
        private readonly StatementNode[] statements;

        /// <summary>
        /// Shared sink for every problem found, including those from nested blocks and simulated
        /// function bodies; nothing here clears it, so it keeps growing across Simulate calls.
        /// </summary>
        private readonly List<SimulationError> errors = new List<SimulationError>();

        /// <summary>
        /// Sits between the caller's scope and the top-level block scope that SimulateStatements
        /// creates, so program variables never land directly in the caller's scope.
        /// </summary>
        private readonly ProgramExecutionScope rootScope;

        /// <summary>
        /// Passed to every Evaluate call so literals are turned into values the same way throughout
        /// the simulation.
        /// </summary>
        private readonly ILiteralAdapter adapter;

        public ProgramSimulation(IEnumerable<StatementNode> statements, IExpressionScope scope, ILiteralAdapter adapter)
        {
            this.rootScope = new ProgramExecutionScope(scope);
            this.statements = statements.ToArray();

            this.adapter = adapter;
        }

        /// <summary>
        /// Any recorded error makes the whole result Error, even if the top block also returned;
        /// otherwise the top block's None or Return result, with its value, is passed back.
        /// </summary>
        public StatementSimulationResult Simulate()
        {
            var result = this.SimulateStatements(this.statements, this.rootScope);

            if(this.errors.Any())
                return StatementSimulationResult.Error();

            return result;
        }

        /// <summary>
        /// Live view of the collected list; read it after Simulate to get each message together
        /// with its statement.
        /// </summary>
        public IEnumerable<SimulationError> Errors
        {
            get
            {
                return this.errors;
            }
        }

        /// <summary>
        /// Simulates a block in order inside a new child scope, so names declared here stay local
        /// to the block. The result starts as None and becomes Return when a return statement, an
        /// all-returning conditional or a returning loop is met; later statements are still
        /// simulated and can overwrite the return value.
        /// </summary>
        private StatementSimulationResult SimulateStatements(IEnumerable<StatementNode> statements, IExpressionScope parentScope)
        {
            var scope = new ProgramExecutionScope(parentScope);
            var result = StatementSimulationResult.None();

            foreach (var statement in statements)
            {
                
                if (statement is DeclarationStatementNode)
                {
                    this.SimulateDeclarationStatement(statement as DeclarationStatementNode, scope);
                }
                else if (statement is ErrorStatementNode)
                {
                    // ErrorStatementNode, break and continue have nothing to check at design time
                    // and are skipped without adding an error.
                    continue;
                }
                else if (statement is AssignmentStatementNode)
                {
                    this.SimulateAssignmentStatementNode(statement as AssignmentStatementNode, scope);
                }
                else if (statement is BreakStatementNode)
                {
                    continue;
                }
                else if (statement is ContinueStatementNode)
                {
                    continue;
                }
                else if (statement is CallNode)
                {
                    this.SimulateCallStatement(statement as CallNode, scope);
                }
                else if (statement is ParserErrorNode)
                {
                    // A parser error becomes a simulation error that carries the parser's message
                    // and points at this node.
                    this.errors.Add(new SimulationError((statement as ParserErrorNode).ParserError.Message, statement));
                }
                else if (statement is ConditionalBlockNode)
                {
                    // Conditions aren't evaluated, so every branch is simulated; ToArray forces
                    // the lazy iterator so each branch runs exactly once before the results are
                    // inspected.
                    var results = this.SimulateConditionalBlock(statement as ConditionalBlockNode, scope).ToArray();

                    if (results.Any(r => r.IsReturn))
                    {
                        var returnResults = results.Where(r => r.IsReturn);
                        var first = returnResults.First().ReturnValue;

                        // Each returning branch is compared with the first one; for example, if
                        // the if branch returns a value of type A and an else-if branch returns
                        // type B, the check gives UnequalTypes and the error below is added.
                        var allReturnValuesAreEqual = returnResults.Skip(1).All(r => (this.CheckAreValuesEqual(first, r.ReturnValue) == ValueEqualityCheckResult.Equal));

                        if (!allReturnValuesAreEqual)
                        {
                            errors.Add(new SimulationError("All code paths do not return the same value type.", statement));
                        }
                    }

                    // The block counts as returning only when every result returns; a missing else
                    // contributes a None result, so an if without an else never qualifies, and the
                    // first branch's value stands for the whole block.
                    if (results.All(r => r.IsReturn))
                    {
                        result.Type = StatementSimulationResult.ResultType.Return;
                        result.ReturnValue = results.First().ReturnValue;
                    }
                    
                }
                else if (statement is TypeDeclarationStatementNode)
                {
                    var tdn = statement as TypeDeclarationStatementNode;
                    // The evaluated type is registered under its declared name so that later
                    // statements in this block can refer to it.
                    var tv = tdn.Evaluate(scope);
                    scope.AddVariable(tdn.TypeName, tv);
                }
                else if (statement is ForEachStatementNode)
                {
                    // A Return from the loop body propagates to this block; an Error result from a
                    // failed set evaluation does not.
                    var loopResult = this.SimulateForEachLoop(statement as ForEachStatementNode, scope);

                    if (loopResult.IsReturn)
                    {
                        result.Type = StatementSimulationResult.ResultType.Return;
                        result.ReturnValue = loopResult.ReturnValue;
                    }
                }
                else if (statement is ReturnStatementNode)
                {
                    result.Type = StatementSimulationResult.ResultType.Return;
                    // If evaluating the returned expression throws, the statement is downgraded to
                    // an Error result and the exception message is recorded.
                    try
                    {
                        result.ReturnValue = (statement as ReturnStatementNode).ReturnValue.Evaluate(scope, this.adapter);
                    }
                    catch(Exception ex)
                    {
                        result.Type = StatementSimulationResult.ResultType.Error;
                        this.errors.Add(new SimulationError(ex.Message, statement));
                    }
                }
                else
                    throw new NotImplementedException("Unimplemented statement type.");
            }

            return result;
        }

        private StatementSimulationResult SimulateForEachLoop(ForEachStatementNode forEach, ProgramExecutionScope parentScope)
        {
            // The iterator lives in a child of the surrounding scope, and SimulateStatements nests
            // the body one more level down.
            var childScope = parentScope.ChildScope();
            // Only the first element of the set is bound to the iterator, and the body is
            // simulated once with it. An empty set or a failed evaluation is recorded as an
            // error on the loop.
            try
            {
                var firstValue = forEach.SetExpression.Evaluate(parentScope, this.adapter).Iterate().First();
            
                childScope.AddVariable(forEach.IteratorName, firstValue);
            }
            catch (Exception ex)
            {
                this.errors.Add(new SimulationError(ex.Message, forEach));
                return StatementSimulationResult.Error();
            }

            return this.SimulateStatements(forEach.Body, childScope);
        }

        /// <summary>
        /// Lazily yields one result per branch in the order if, else-ifs, else. Each branch gets
        /// its own block scope under the shared parent, so declarations don't leak between
        /// branches. Without an else, a None result stands for the path on which no branch runs.
        /// </summary>
        private IEnumerable<StatementSimulationResult> SimulateConditionalBlock(ConditionalBlockNode conditionalBlock, ProgramExecutionScope scope)
        {
            yield return this.SimulateStatements(conditionalBlock.If.Then, scope);

            foreach (var elseIf in conditionalBlock.ElseIf)
            {
                yield return this.SimulateStatements(elseIf.Then, scope);
            }

            if (conditionalBlock.Else != null)
            {
                yield return this.SimulateStatements(conditionalBlock.Else.Then, scope);
            }
            else
            {
                yield return new StatementSimulationResult { Type = StatementSimulationResult.ResultType.None };
            }

        }

        /// <summary>
        /// Evaluates the call only for the checks evaluation performs; the value is discarded, and
        /// a thrown exception becomes an error on the call statement.
        /// </summary>
        private void SimulateCallStatement(CallNode callNode, ProgramExecutionScope scope )
        {
            try
            {
                callNode.FunctionCall.Evaluate(scope, this.adapter);
            }
            catch(Exception ex)
            {
                this.errors.Add(new SimulationError(ex.Message, callNode));
            }
        }

        private void SimulateDeclarationStatement(DeclarationStatementNode declarationStatement, ProgramExecutionScope scope)
        {
            // Redeclaring a name that the scope already reports is an error, and the new
            // expression is then not evaluated at all.
            if (scope.HasVariable(declarationStatement.VariableName))
            {
                errors.Add(new SimulationError(string.Format("The variable '{0}' has already been declared.", declarationStatement.VariableName), declarationStatement));
            }
            else
            {
                try
                {
                    // The expression is evaluated and the functions declared in the statement are
                    // simulated before the name is added, so the variable is not yet visible to
                    // its own initializer or those function bodies.
                    IValue val = declarationStatement.Expression.Evaluate(scope, this.adapter);
                    this.SimulateDeclaredFunctions(declarationStatement, scope, this.adapter);
                    scope.AddVariable(declarationStatement.VariableName, val);
                }
                catch (Exception ex)
                {
                    // When any step throws, the variable is never added, so later assignments to
                    // the name report it as undeclared.
                    this.errors.Add(new SimulationError(ex.Message, declarationStatement));
                }
            }
        }

        private void SimulateAssignmentStatementNode(AssignmentStatementNode assignmentStatement, ProgramExecutionScope scope)
        {
            // Assignment requires the scope to already know the name, so a LET declaration must
            // come first.
            if (!scope.HasVariable(assignmentStatement.VariableName))
            {
                errors.Add(new SimulationError(string.Format("The variable '{0}' must be declared using the LET statement before it can assigned a new value.", assignmentStatement.VariableName), assignmentStatement));
            }
            else
            {
                try
                {
                    // Only the type and structure of the new value are checked against the current
                    // value; the scope itself is not updated.
                    IValue target = scope.ResolveVariable(assignmentStatement.VariableName);
                    if (!target.IsVariable())
                        throw new SyntaxException("Only variables can be reassigned.");

                    IValue val = assignmentStatement.Expression.Evaluate(scope, this.adapter);

                    var equalityCheck = this.CheckAreValuesEqual(val, target);

                    if (equalityCheck == ValueEqualityCheckResult.UnequalTypes)
                    {
                        errors.Add(new SimulationError(string.Format("The variable '{0}' was declared as a {1} but is reassigned as a {2}.", assignmentStatement.VariableName, (target as WorkflowVariableValue).Variable.Type.ToString(), (val as WorkflowVariableValue).Variable.Type.ToString()), assignmentStatement));
                    }
                    else if (equalityCheck == ValueEqualityCheckResult.UnequalStructures)
                    {
                        errors.Add(new SimulationError(string.Format("The variable '{0}' reassigned with a different structure.", assignmentStatement.VariableName), assignmentStatement));
                    }
                }
                catch (Exception ex)
                {
                    this.errors.Add(new SimulationError(ex.Message, assignmentStatement));
                }
            }
        }

        /// <summary>
        /// Takes the nodes FindAllNodes returns for the statement and keeps only the function
        /// declarations. Each one is evaluated in the current scope and its body is simulated, and
        /// every error it reports goes into the shared list.
        /// </summary>
        private void SimulateDeclaredFunctions(StatementNode node, IExpressionScope scope, ILiteralAdapter adapter)
        {
            var functions = node.FindAllNodes(new ExpressionContext(new ExpressionNode()))
                .Where(c => c.Node is FunctionDeclarationNode)
                .Select(c => c.Node as FunctionDeclarationNode);

            foreach(FunctionDeclarationNode func in functions)
            {
                UserFunctionValue evaluatedFunc = func.Evaluate(scope, adapter) as UserFunctionValue;
                evaluatedFunc.Simulate(scope, adapter, (SimulationError e) => errors.Add(e), node);
            }
        }

        /// <summary>
        /// Only two WorkflowVariableValue instances can be Equal, and any other pairing is
        /// UnequalTypes. Differing variable types give UnequalTypes. For complex variables the
        /// contents decide between Equal and UnequalStructures. Non-complex variables of the same
        /// type are Equal without their contents being compared.
        /// </summary>
        private ValueEqualityCheckResult CheckAreValuesEqual(IValue a, IValue b)
        {
            if (a is WorkflowVariableValue && b is WorkflowVariableValue)
            {
                var aVar = (a as WorkflowVariableValue).Variable;
                var bVar = (b as WorkflowVariableValue).Variable;

                if (aVar.Type != bVar.Type)
                {
                    return ValueEqualityCheckResult.UnequalTypes;
                }

                if (aVar is ComplexVariable)
                {
                    return WorkflowVariable.AreComplexContentsEqual(aVar as ComplexVariable, bVar as ComplexVariable) ? ValueEqualityCheckResult.Equal : ValueEqualityCheckResult.UnequalStructures;
                }
            }
            else
            {
                return ValueEqualityCheckResult.UnequalTypes;
            }

            return ValueEqualityCheckResult.Equal;
        }

        /// <summary>
        /// Outcome of CheckAreValuesEqual; assignment reports a separate message for each of the
        /// two unequal cases.
        /// </summary>
        enum ValueEqualityCheckResult
        {
            Equal,
            UnequalTypes,
            UnequalStructures
        }
    }
}
