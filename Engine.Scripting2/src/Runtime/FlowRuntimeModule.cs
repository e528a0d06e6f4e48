using Engine.Scripting2.Syntax;
using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// Runs a module program: <c>let</c> members are evaluated on first use, <c>function</c> members
/// become function values, <c>module</c> blocks nested modules. Private members are seen only
/// inside their module.
/// </summary>
public static class FlowRuntimeModule
{
    /// <summary>
    /// The program is parsed and its members evaluated when the module is first used.
    /// </summary>
    public static IModule<Value> Parse(FlowProgram program, RuntimeOptions options, CancellationToken cancellationToken)
        => Parse(program, options, null, BuiltInTypes.Instance, cancellationToken);

    internal static IModule<Value> Parse(FlowProgram program, RuntimeOptions options,
        Func<string, Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>>> provider,
        IEnvironment<TypeConstructor> universe, CancellationToken cancellationToken)
        => new LazyModule<Value>(() => Build(program.Members, options ?? RuntimeOptions.Default, provider, universe, cancellationToken));

    private static IModule<Value> Build(IReadOnlyList<Declaration> members, RuntimeOptions options,
        Func<string, Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>>> provider,
        IEnvironment<TypeConstructor> universe, CancellationToken cancellationToken)
    {
        var modules = new DictionaryEnvironment<IModule<Value>>(members.OfType<ModuleDeclaration>().ToDictionary(
            m => m.Name,
            m => (IModule<Value>)new LazyModule<Value>(() => Build(m.Members, options, provider, universe, cancellationToken))));

        ModuleBindings<Value> bindings = null;
        Scope ModuleScope(CancellationToken ct) => new(bindings, modules, options, provider, ct);

        bindings = new ModuleBindings<Value>(members, declaration => declaration switch
        {
            LetDeclaration let => RunToEnd(Evaluator.Eval(let.Value, ModuleScope(cancellationToken))),
            FunctionDeclaration function => ValueFactory.Instance.Function(
                new ScriptFunction(function, FunctionType(function, universe, modules), ModuleScope)),
            _ => throw new InvalidOperationException()
        }, declaration => throw new EvaluationException($"'{declaration.Name}' is defined in terms of itself", declaration.Location));

        return new Module<Value>(bindings.Public(), modules);
    }

    /// <summary>
    /// Module members are looked up synchronously, so a <c>let</c> whose value is still being
    /// worked out is waited for.
    /// </summary>
    private static Value RunToEnd(ValueTask<Value> evaluation)
        => evaluation.IsCompletedSuccessfully ? evaluation.Result : evaluation.AsTask().GetAwaiter().GetResult();

    /// <summary>
    /// The declared type; an undeclared result type is unknown here, as it is worked out only at
    /// design time.
    /// </summary>
    private static Tau FunctionType(FunctionDeclaration function, IEnvironment<TypeConstructor> universe, IEnvironment<IModule<Value>> modules)
    {
        var containers = modules.Select(m => (ITypeContainer)m);
        return Tau.Function(
            function.Parameters.Select(p => TypeResolution.Resolve(p.Type, universe, containers, [])).ToList(),
            function.ReturnType is null ? Tau.Unknown : TypeResolution.Resolve(function.ReturnType, universe, containers, []));
    }

    /// <summary>
    /// A function written in the script language; each call binds the arguments to the parameter
    /// names over the module's members.
    /// </summary>
    private sealed class ScriptFunction(FunctionDeclaration declaration, Tau type, Func<CancellationToken, Scope> moduleScope)
        : IFunctionImplementation
    {
        public Tau Type { get; } = type;

        public ValueTask<Value> Invoke(IReadOnlyList<Value> arguments, IFunctionCallContext context)
        {
            if (arguments.Count != declaration.Parameters.Count)
            {
                throw new EvaluationException($"'{declaration.Name}' expects {declaration.Parameters.Count} arguments but got {arguments.Count}",
                    declaration.Location);
            }

            var parameters = declaration.Parameters.Select((p, i) => (p.Name, Value: arguments[i])).ToDictionary(p => p.Name, p => p.Value);
            var scope = moduleScope(context.CancellationToken);
            return Evaluator.Eval(declaration.Body, scope with { Values = scope.Values.Extend(new DictionaryEnvironment<Value>(parameters, false)) });
        }
    }
}
