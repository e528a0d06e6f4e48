/*
 * Checks a statement list at design time. Declarations and assignments are evaluated with
 * design-time functions in a nested ProgramExecutionScope, and evaluation failures are recorded as
 * SimulationError entries rather than thrown. Conditional blocks are simulated branch by branch,
 * each branch in its own child scope, and a block counts as returning only when every branch
 * returns. SimulateStatements and the per-statement methods share the errors list and the adapter
 * field.
 */
using ElbeRix.Workflow.Scripting.Compilation.Nodes.Program;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
	internal class ProgramSimulation
	{
		/// <summary>
		/// Outcome of simulating a statement list; SimulateStatements sets Return only when a
		/// conditional block inside the list returns on all of its branches.
		/// </summary>
		public class StatementSimulationResult
		{
			public enum ResultType
			{
				None,
				Return,
				Error
			}

			public ResultType Type { get; set; }
			public IValue ReturnValue { get; set; }
		}

		/// <summary>
		/// One recorded problem, kept together with the statement that caused it.
		/// </summary>
		private class SimulationError
		{
			public SimulationError(string errorMessage, StatementNode node)
			{
				this.Node = node;
				this.ErrorMessage = errorMessage;
			}

			public StatementNode Node { get; private set; }
			public string ErrorMessage { get; private set; }
		}

		private WorkflowVariable returnVariable;
		private List<SimulationError> errors = new List<SimulationError>();
		/// <summary>
		/// Shared by every evaluation in the simulation, both as the literal adapter and to build
		/// DesigntimeFunctions.
		/// </summary>
		private WorkflowVariableLiteralAdapter adapter = new WorkflowVariableLiteralAdapter();

		public ProgramSimulation(
			IReadOnlyList<StatementNode> statements,
			IExpressionScope scope,
			ILiteralAdapter adapter)
		{
			ProgramExecutionScope pes = new ProgramExecutionScope(scope);
		}

		/// <summary>
		/// Each call opens a fresh ProgramExecutionScope on top of parentScope, so declarations
		/// inside this list are added to that child scope rather than to parentScope.
		/// </summary>
		private StatementSimulationResult SimulateStatements(
			IEnumerable<StatementNode> statements,
			IExpressionScope parentScope)
		{
			ProgramExecutionScope scope = new ProgramExecutionScope(parentScope);
			StatementSimulationResult result = new StatementSimulationResult() { Type = StatementSimulationResult.ResultType.None };
			foreach (var statement in statements)
			{
				if (statement is DeclarationStatementNode)
				{
					this.SimulateDeclarationStatement(statement as DeclarationStatementNode, scope);
				}
				else if (statement is AssignmentStatementNode)
				{
					this.SimulateAssignmentStatementNode(statement as AssignmentStatementNode, scope);
				}
				else if (statement is ConditionalBlockNode)
				{
					// ToArray forces the lazy branch iterator, so each branch is simulated exactly
					// once before Any and All enumerate the results; enumerating twice would
					// simulate again and record duplicate errors.
					var statementResults = this.SimulateConditionalBlock(statement as ConditionalBlockNode, scope).ToArray();
					bool hasReturn = statementResults.Any(r => r.Type == StatementSimulationResult.ResultType.Return);
					// Example: an if/else whose branches both return yields [Return, Return], so
					// the block returns. An if with no else always adds a None entry, so it never
					// counts as returning.
					bool allBranchesReturn = statementResults.All(r => r.Type == StatementSimulationResult.ResultType.Return);
					if (allBranchesReturn) result.Type = StatementSimulationResult.ResultType.Return;
				}
				else if (statement is ReturnStatementNode)
				{

				}
				else
				{
					// A statement node type other than the four handled here fails hard instead of
					// being recorded as a simulation error.
					throw new NotImplementedException("Unimplemented statement type.");
				}
			}
			return result;
		}

		/// <summary>
		/// Yields one result per branch in source order: the If branch, each ElseIf, then either
		/// the Else branch or a synthetic None when no Else exists, because without an Else some
		/// path can skip every branch.
		/// </summary>
		private IEnumerable<StatementSimulationResult> SimulateConditionalBlock(ConditionalBlockNode conditionalBlock, ProgramExecutionScope scope)
		{
			yield return this.SimulateStatements(conditionalBlock.If.Then, scope);

			foreach(var elseIf in conditionalBlock.ElseIf)
			{
				yield return this.SimulateStatements(elseIf.Then, scope);
			}

			if(conditionalBlock.Else != null)
			{
				yield return this.SimulateStatements(conditionalBlock.Else.Then, scope);
			}
			else
			{
				yield return new StatementSimulationResult() { Type = StatementSimulationResult.ResultType.None };
			}
		}
	
		/// <summary>
		/// Redeclaring a name for which the scope's HasVariable reports true is recorded as an
		/// error, and the expression is then not evaluated.
		/// </summary>
		private void SimulateDeclarationStatement(DeclarationStatementNode declarationStatement, ProgramExecutionScope scope)
		{
			if (scope.HasVariable(declarationStatement.VariableName))
			{
				errors.Add(new SimulationError(string.Format("The variable '{0}' has already been declared.", declarationStatement.VariableName), declarationStatement));
				return;
			}

			try
			{
				// The evaluated value becomes the variable's design-time value, so later
				// statements see its type and structure. If evaluation throws, the message is
				// recorded and the variable is not added.
				IValue result = declarationStatement.Expression.Evaluate(scope, new DesigntimeFunctions(this.adapter, scope), this.adapter);
				scope.AddVariable(declarationStatement.VariableName, result);
			}
			catch (Exception ex)
			{
				errors.Add(new SimulationError(ex.Message, declarationStatement));
			}
		}

		private void SimulateAssignmentStatementNode(
			AssignmentStatementNode assignmentStatement,
			ProgramExecutionScope scope)
		{
			// An assignment requires an existing declaration. The new value's type and structure
			// are compared with the declared value, and mismatches are recorded, not thrown.
			if (!scope.HasVariable(assignmentStatement.VariableName))
			{
				errors.Add(new SimulationError(string.Format("The variable '{0}' must be declared using the LET statement before it can assigned a new value.", assignmentStatement.VariableName), assignmentStatement));
				return;
			}

			try
			{
				IValue result = assignmentStatement.Expression.Evaluate(scope, new DesigntimeFunctions(this.adapter, scope), this.adapter);

				// A value that is not a WorkflowVariableValue on both sides cannot be compared, so
				// the reassignment is reported as not allowed.
				IValue existingValue = scope.ResolveVariable(assignmentStatement.VariableName);
				if (result is WorkflowVariableValue && existingValue is WorkflowVariableValue)
				{
					WorkflowVariable resultingVariable = (result as WorkflowVariableValue).Variable;
					WorkflowVariable existingVariable = (existingValue as WorkflowVariableValue).Variable;
					if (resultingVariable.Type != existingVariable.Type)
					{
						errors.Add(new SimulationError(string.Format("The variable '{0}' was declared as a {1} but is reassigned as a {2}.",
							assignmentStatement.VariableName, 
							existingVariable.Type.ToString(),
							resultingVariable.Type.ToString()),
							assignmentStatement));
						return;
					}

					// For complex variables a matching type is not enough: their contents must
					// also pass AreComplexContentsEqual, otherwise a structure mismatch is
					// recorded.
					if (resultingVariable is ComplexVariable && !WorkflowVariable.AreComplexContentsEqual(resultingVariable as ComplexVariable, existingVariable as ComplexVariable))
					{
						errors.Add(new SimulationError(string.Format("The variable '{0}' reassigned with a different structure.", assignmentStatement.VariableName), assignmentStatement));
					}
				}
				else
				{
					errors.Add(new SimulationError(string.Format("The variable '{0}' cannot be reassigned.", assignmentStatement.VariableName), assignmentStatement));
				}
			}
			catch (Exception ex)
			{
				errors.Add(new SimulationError(ex.Message, assignmentStatement));
			}
		}
	}
}
