/*
 * Runs a compiled list of statement nodes as an async interpreter and returns the program's
 * result. The public Execute hands the top list to the private Execute, which runs statements in
 * order in a fresh scope layer. Conditionals and foreach loops call back into it with their own
 * bodies. A Return, Break or Continue ends the current block and is passed outward as a
 * StatementExecutionResult until a loop or the top level consumes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
	class ProgramExecution
	{
		private readonly IReadOnlyList<StatementNode> statements;
		private readonly ILiteralAdapter adapter;
		private readonly ProgramExecutionScope scope;

		public ProgramExecution(IReadOnlyList<StatementNode> statements, IExpressionScope scope, ILiteralAdapter adapter)
		{
			this.statements = statements;
			this.adapter = adapter;
			// Program declarations land in a layer above the caller's scope; passing true makes
			// CreateFunctionLibrary pick the runtime functions.
			this.scope = new ProgramExecutionScope(scope, true);
		}

		public async ValueTask<IValue> Execute()
		{
			var result = await Execute(statements, scope);
			// Only Return yields a value; a block that ends normally, or a Break or Continue
			// reaching the top, gives the adapter's nothing value.
			if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return) return result.ReturnValue;
			return adapter.ConvertNothing();
		}

		/// <summary>
		/// Records how a block ended; ReturnValue is filled only for Return and is null otherwise.
		/// </summary>
		class StatementExecutionResult
		{
			public enum StatementExecutionResultType
			{
				None,
				Return,
				Break,
				Continue
			}

			StatementExecutionResultType _resultType;
			IValue _returnValue;

			public StatementExecutionResult(StatementExecutionResultType resultType, IValue returnValue)
			{
				ResultType = resultType;
				ReturnValue = returnValue;
			}

			public StatementExecutionResultType ResultType { get { return _resultType; } private set { _resultType = value; } }
			public IValue ReturnValue { get { return _returnValue; } private set { _returnValue = value; } }
		}

		async ValueTask<StatementExecutionResult> Execute(IReadOnlyList<StatementNode> statements, IExpressionScope parent)
		{
			// Each block gets its own layer, so declarations inside an if or loop body vanish when
			// it ends, while assignments can still reach outer layers.
			var scope = new ProgramExecutionScope(parent, true);

			if (!statements.Any()) return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);

			for(var i = 0;i<statements.Count;i++)
			{
				var statement = statements[i];

				if (statement is DeclarationStatementNode)
				{
					var node = statement as DeclarationStatementNode;
					// AddVariable throws on a name already declared in this same block, but
					// shadowing an outer name is allowed.
					scope.AddVariable(node.VariableName, await node.Expression.Evaluate(scope, adapter));
				}
				else if (statement is AssignmentStatementNode)
				{
					var node = statement as AssignmentStatementNode;
					scope.SetVariable(node.VariableName, await node.Expression.Evaluate(scope, adapter));
				}
				else if (statement is CallNode)
				{
					var node = (statement as CallNode).FunctionCall;
					// A bare call runs for its effects and its value is discarded.
					IValue value = await node.Evaluate(scope, adapter);
				}
				else if (statement is TypeDeclarationStatementNode)
				{
					var value = (statement as TypeDeclarationStatementNode).Evaluate(scope);
					// The type is bound under its name like a variable, so later statements
					// resolve it through the scope.
					scope.AddVariable((statement as TypeDeclarationStatementNode).TypeName, value);
				}
				else if (statement is ParserErrorNode)
				{
					// The stored parser error is raised only when execution reaches this node,
					// after earlier statements have already run.
					throw (statement as ParserErrorNode).ParserError;
				}
				else if (statement is ErrorStatementNode)
				{
					var trinket = await (statement as ErrorStatementNode).ErrorExpression.Evaluate(scope, adapter) as TrinketValueObject;
					// The error value must be a trinket convertible to a string; anything else
					// becomes a generic Unspecified error.
					if (trinket == null || !TrinketConvert.CanConvert<StringTrinket>(trinket.Trinket)) throw new ProgramExecutionException("Unspecified error");
					throw new ProgramExecutionException((await TrinketConvert.ConvertAsync<StringTrinket>(trinket.Trinket)).Value);
				}
				else if (statement is ReturnStatementNode)
				{
					var node = statement as ReturnStatementNode;
					return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.Return, await node.ReturnValue.Evaluate(scope, adapter));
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
					// A None outcome lets this loop go on to the next statement; any other outcome
					// ends the block and is passed up.
					var result = await ExecuteConditionalBlock(statement as ConditionalBlockNode, scope);
					if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
					{
						return result;
					}
				}
				else if (statement is ForEachStatementNode)
				{
					var result = await ExecuteForEach(statement as ForEachStatementNode, scope);
					if (result.ResultType != StatementExecutionResult.StatementExecutionResultType.None)
					{
						return result;
					}
				}
			}

			return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
		}

		async ValueTask<StatementExecutionResult> ExecuteConditionalBlock(ConditionalBlockNode node, ProgramExecutionScope parentScope)
		{
			// Conditions are tested in the order if, else-if, else, and the first truthy one wins.
			// With if false, elseif true, elseif true, only the first else-if body runs and the
			// last condition is never evaluated.
			if ((await node.If.Expression.Evaluate(parentScope, adapter)).IsTruthy)
			{
				return await Execute(node.If.Then, parentScope);
			}
			else
			{
				if (node.ElseIf.Any())
				{
					foreach(var elseif in node.ElseIf)
					{
						if((await elseif.Expression.Evaluate(parentScope, adapter)).IsTruthy)
						{
							return await Execute(elseif.Then, parentScope);
						}
					}
				}
				if (node.Else != null)
				{
					return await Execute(node.Else.Then, parentScope);
				}
			}

			return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
		}

		async ValueTask<StatementExecutionResult> ExecuteForEach(ForEachStatementNode node, ProgramExecutionScope parentScope)
		{
			var set = await node.SetExpression.Evaluate(parentScope, adapter);

			foreach (var item in await set.Iterate())
			{
				// A fresh child layer per item lets the iterator name be added again each time
				// without a duplicate-key error.
				var innerscope = parentScope.ChildScope();
				innerscope.AddVariable(node.IteratorName, item);
				var result = await Execute(node.Body, innerscope);
				// Return propagates out; Break stops iterating and is absorbed here; Continue and
				// None move on to the next item.
				if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Return) return result;
				if (result.ResultType == StatementExecutionResult.StatementExecutionResultType.Break) break;
			}

			return new StatementExecutionResult(StatementExecutionResult.StatementExecutionResultType.None, null);
		}
	}
}
