/*
 * Wraps a user-declared script function so it can be called as a value. At runtime, Call binds the
 * arguments by name in a child scope and executes the body. At design time, the body is simulated
 * instead, and the result is cached as a factory that gives the return type. Arguments are then
 * checked against the declared parameter types. Simulation registers the parameters, the generic
 * names as empty types, and the function's own name, so that recursive calls inside the body
 * resolve. Simulation errors go to a caller-supplied callback.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes.Program;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Translation;
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class UserFunctionValue : FunctionValue
    {
        private readonly FunctionDeclarationNode node;
        private readonly IFunctionSignature signature;
        /// <summary>
        /// Set only by the public Simulate. It stays null until then, or when the simulated body
        /// returned no variable. It maps the caller's type space to the return variable.
        /// </summary>
        private Func<ITypeSpace, WorkflowVariable>? simulatedReturnValueOrNull;

        public UserFunctionValue(FunctionDeclarationNode node)
        {
            this.node = node;
            signature = new UserFunctionValueSignature(node);
        }

        public async Task Simulate(IExpressionScope scope, ILiteralAdapter adapter,
            Action<SimulationError> errorAction, 
            StatementNode? containingNode)
        {
            simulatedReturnValueOrNull = await Simulate(node, scope, adapter, errorAction, containingNode, 
                signature);
        }

        public override IFunctionSignature Signature => signature;

        public override IEnumerable<string> GenericTypeArgumentNames => node.GenericArgumentNames;

        internal FunctionDeclarationNode FunctionDeclarationNode => node;

        private static async Task<Func<ITypeSpace, WorkflowVariable>?> Simulate(FunctionDeclarationNode node, IExpressionScope scope, ILiteralAdapter adapter, Action<SimulationError> errorAction, StatementNode? containingNode, IFunctionSignature signature)
        {
            var childScope = new ProgramExecutionScope(scope, false);
            var typeSpace = new TypeCollection(scope);
            // Each declared argument is turned into a variable and bound under its name, so the
            // body can be simulated without real values.
            foreach (var typeDefinition in node.Arguments.Select(t => t.ToVariable(scope, typeSpace)))
                childScope.AddVariable(typeDefinition.Name, typeDefinition.ToIValue());

            foreach (var genericTypeName in node.GenericArgumentNames)
            {
                // Generic names become empty direct types, so references to them in the body
                // resolve during simulation.
                typeSpace.Add(genericTypeName, new DirectComplexContents(Enumerable.Empty<WorkflowVariable>()));
            }

            // Binding the function's own name lets recursive calls type-check. Without an explicit
            // return type, a recursive call sees only UndefinedValue.
            if (node.ExplicitReturnTypeOrNull != null)
                childScope.AddVariable(node.Name, new RecurseValue(node.ExplicitReturnTypeOrNull, signature));
            else
                childScope.AddVariable(node.Name, new UndefinedValue());
            var simulation = new ProgramSimulation(node.Body, childScope, adapter);
            var result = await simulation.Simulate();

            foreach (var error in simulation.Errors)
            {
                errorAction(error);
            }

            // The return check applies only when the body returned a variable and a return type
            // was declared. Both types are compared structurally.
            if (result.ReturnValue.Return(v => v.IsVariable(), false) && node.ExplicitReturnTypeOrNull != null)
            {
                var actualType = result.ReturnValue.AsVariable().Variable;
                var declaredType = node.ExplicitReturnTypeOrNull.ToVariable(scope, typeSpace);
                if (!WorkflowVariable.AreVariableTypesEqual(declaredType,
                    actualType))
                {
                    errorAction(new SimulationError("The declared return value type does not match " +
                                                    "the actual return value type.", containingNode));
                }
            }

            if (result.ReturnValue.Return(v => v.IsVariable(), false))
            {
                var variable = result.ReturnValue.AsVariable().Variable;
                // If the return type is a derived type named after one of the function's generic
                // parameters, the factory rebinds it in the type space given at each call. For
                // example, a function returning T gets T as resolved at that call site.
                if (variable.IsComplex() && variable.AsComplex().ComplexContents.IsDerived() && node.GenericArgumentNames.Contains(variable.AsComplex().ComplexContents.AsDerived().Name))
                {
                    return s => variable.AsComplex().InTypeSpace(s);
                }

                // Any other return variable is returned unchanged, whatever type space is passed.
                return _ => variable;
            }
            return null;
        }

        public override async ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Materialised so that Count and Zip below do not enumerate the caller's sequence
            // twice.
            arguments = arguments.ToList();
            if (arguments.Count() != FunctionDeclarationNode.Arguments.Count)
            {
                throw new SyntaxException($"Wrong number of arguments for function '{FunctionDeclarationNode.Name}'");
            }
            // Pairs declared parameters with argument values by position; the counts are already
            // known to match.
            var parameters = node.Arguments.Zip(arguments,
                    (typeField, value) => new {TypeField = typeField, Value = value})
                .ToList();
            if (scope.IsRuntime)
            {
                var childScope = new ProgramExecutionScope(scope, true);
                foreach (var parameter in parameters)
                {
                    childScope.AddVariable(parameter.TypeField.Name, parameter.Value);
                }
                var runtime = new ProgramExecution(node.Body, childScope, adapter);
                return await runtime.Execute();
            }
            else
            {
                if (simulatedReturnValueOrNull == null)
                {
                    // Simulates lazily on the first design-time call, discarding any simulation
                    // errors.
                    await Simulate(scope, adapter, _ => { }, null);
                }

                var typeSpace = new TypeCollection(scope);
                // A parameter mismatches when its argument is not a variable, or when the
                // argument's type differs from the declared type resolved in this type space.
                var mismatchedParameters = parameters.Where(p =>
                    !(p.Value.IsVariable() &&
                    WorkflowVariable.AreVariableTypesEqual(p.Value.AsVariable().Variable,
                        p.TypeField.ToVariable(scope, typeSpace))));
                if (mismatchedParameters.Any())
                {
                    var parametersString = mismatchedParameters.ToString(p => p.TypeField.Name, ", ");
                    throw new SyntaxException($"Wrong paramater type for argument(s) {parametersString}");
                }

                // With no simulated return value, the design-time result is UndefinedValue.
                return simulatedReturnValueOrNull?.Invoke(typeSpace).ToIValue() ?? new UndefinedValue();
            }
        }
    }
}
