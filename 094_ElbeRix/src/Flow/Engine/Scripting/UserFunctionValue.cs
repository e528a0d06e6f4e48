/*
 * Runs functions declared in script code, in one of two modes chosen by the scope. At design time,
 * Simulate checks the body once with typed parameter variables and stores a function that yields
 * the return type. Call then only checks the argument types and returns that result, or
 * UndefinedValue if Simulate has not produced one. At run time, Call binds each argument to its
 * parameter name in a new child scope and executes the body. In both modes the number of arguments
 * must first match the declaration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Designtime;


namespace ElbeRix.Flow.Engine.Scripting
{
	/// <summary>
	/// Represents a user defined function - i.e., a function defined by code written in an Evaluation.
	/// </summary>
	internal class UserFunctionValue : FunctionValue
	{
		private readonly FunctionDeclarationNode node;
		private readonly IFunctionSignature signature;
		/// <summary>
		/// Set by Simulate; it stays null until then, and also when the simulated body does not
		/// return a variable.
		/// </summary>
		private Func<ITypeSpace, WorkflowVariable> simulatedReturnValueOrNull;

		public UserFunctionValue(FunctionDeclarationNode node)
		{
			this.node = node;
			signature = new UserFunctionValueSignature(node);
		}

		public void Simulate(IExpressionScope scope, ILiteralAdapter adapter, Action<SimulationError> errorAction, Program.StatementNode containingNode)
		{
			simulatedReturnValueOrNull = Simulate(node, scope, adapter, errorAction, containingNode, signature);
		}
	
		public override IFunctionSignature Signature
		{
			get { return signature; }
		}
		public override IEnumerable<string> GenericTypeArgumentNames
		{
			get { return node.GenericArgumentNames; }
		}

		internal FunctionDeclarationNode FunctionDeclarationNode
		{
			get { return node; }
		}


		private static Func<ITypeSpace, WorkflowVariable> Simulate(FunctionDeclarationNode node, IExpressionScope scope, ILiteralAdapter adapter, Action<SimulationError> errorAction, Program.StatementNode containingNode, IFunctionSignature signature)
		{
			var innerScope = new ProgramExecutionScope(scope);
			var typeSpace = new TypeCollection(scope);
			var arguments = node.Arguments.Select(t => t.ToVariable(scope, typeSpace));
			// Each parameter becomes a variable of its declared type, so the body can be
			// type-checked without real values.
			foreach (var argument in arguments) innerScope.AddVariable(argument.Name, argument.ToIValue());
			// Generic argument names are registered as open types, so parameters and locals that
			// use them can be resolved.
			foreach (var typeName in node.GenericArgumentNames) typeSpace.Add(typeName, new DirectComplexContents());
			// Binding the function's own name lets recursive calls inside the body resolve; this
			// happens only when a return type is declared.
			if (node.ExplicitReturnTypeOrNull!=null) innerScope.AddVariable(node.Name, new RecurseValue(node.ExplicitReturnTypeOrNull, signature));

			var execution = new ProgramSimulation(node.Body, innerScope, adapter);
			var returnValue = execution.Simulate();
			foreach(var error in execution.Errors) errorAction(error);

			// The declared return type is compared with the simulated one only when both exist,
			// and a mismatch is reported against the containing statement instead of being thrown.
			if (returnValue.ReturnValue.Return(v => v.IsVariable(), false) && node.ExplicitReturnTypeOrNull != null)
			{
				var variable = returnValue.ReturnValue.AsVariable().Variable;
				var returnType = node.ExplicitReturnTypeOrNull.ToVariable(scope, typeSpace);
				if (!WorkflowVariable.AreVariableTypesEqual(returnType, variable)) 
					errorAction(new SimulationError("The declared return value type does not match the actual return value type.", containingNode));
			}
			
			//Defer resolution in case of complex
			if (returnValue.ReturnValue.Return(v => v.IsVariable(), false))
			{
				var variable = returnValue.ReturnValue.AsVariable().Variable;

				// When the result's type is one of this function's own generic arguments, the
				// concrete type is known only at each call site, so it is resolved in the caller's
				// type space at that point.
				if (variable.IsComplex()
					&& variable.AsComplex().ComplexContents.IsDerived()
					&& node.GenericArgumentNames.Contains(variable.AsComplex().ComplexContents.AsDerived().Name))
				{
					return s => variable.AsComplex().InTypeSpace(s);
				}

				// Otherwise every call returns the same variable, whatever the type space.
				return a => variable;
			}
			return null;
		}

		public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
		{
			// The arguments are turned into a list so that Count and Zip below do not enumerate
			// the caller's sequence twice.
			arguments = arguments.ToList();
			if (arguments.Count() != FunctionDeclarationNode.Arguments.Count)
				throw new SyntaxException(string.Format("Wrong number of arguments for function '{0}'", FunctionDeclarationNode.Name));

			var funcArgumentWithValue = node.Arguments.Zip(
				arguments, 
				(typeField, value) => new { TypeField = typeField, Value = value }).ToList();

			if (scope.IsRuntime)
			{
				var innerScope = new ProgramExecutionScope(scope, isRuntime: true);
				foreach (var funcArgument in funcArgumentWithValue)
				{
					innerScope.AddVariable(funcArgument.TypeField.Name, funcArgument.Value);
				}

				var execution = new ProgramExecution(node.Body, innerScope, adapter);
				return execution.Execute();
			}

			//First, make sure all arguments are of the correct type
			var typeSpace = new TypeCollection(scope);
			// An argument fails when it is not a variable at all or when its type differs from the
			// parameter's declared type; all failing arguments are reported together.
			var incorrectlyTypedArguments = funcArgumentWithValue.Where(p => !p.Value.IsVariable() || !WorkflowVariable.AreVariableTypesEqual(p.Value.AsVariable().Variable, p.TypeField.ToVariable(scope, typeSpace))).ToArray();
			if (incorrectlyTypedArguments.Any())
			{
				var argumentNames = incorrectlyTypedArguments.ToString(p => p.TypeField.Name, ", ");
				throw new SyntaxException(string.Format("Wrong paramater type for argument(s) {0}", argumentNames));
			}
			
			//We are at designtime, and reciuring, bound to the ReturnType in some way and could not be calculated => just assume UndefinedValue will do
			return (simulatedReturnValueOrNull.IfNotNull(v => v.Invoke(typeSpace).ToIValue())) 
				?? new UndefinedValue();
		}
	}
}
