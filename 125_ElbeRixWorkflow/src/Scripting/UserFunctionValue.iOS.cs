/*
 * Runs a function declared in script. Each call creates a new execution scope built on the
 * caller's scope, binds the arguments to the declared names, and executes the body there.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Compilation.Nodes;
using ElbeRix.Workflow.Scripting.Runtime;

namespace ElbeRix.Workflow.Scripting
{
	internal class UserFunctionValue : FunctionValue
	{
		private FunctionDeclarationNode node;

		public UserFunctionValue(FunctionDeclarationNode node)
		{
			this.node = node;
		}

		public override IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
		{
			var executionScope = new ProgramExecutionScope(scope);

			// Zip pairs by position and stops at the shorter list. With names (a, b) and one
			// argument, only a is bound and extra arguments are dropped.
			var functionScope = node.ArgumentNames.Zip(arguments, (name, value) => new { Name = name, Value = value });
			foreach (var arg in functionScope)
				executionScope.AddVariable(arg.Name, arg.Value);

			var exec = new ProgramExecution(node.Body, executionScope, adapter);
			return exec.Execute();
		}
	}
}
