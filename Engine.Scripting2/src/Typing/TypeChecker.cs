using Engine.Scripting2.Parsing;

namespace Engine.Scripting2.Typing;

/// <summary>
/// Checks script expressions and written types without running them.
/// </summary>
public static class TypeChecker
{
    /// <summary>
    /// Checks the expression against the given variable types and modules. With an expected type,
    /// a result of another type is reported. An expression with parse errors reads as unknown.
    /// </summary>
    public static ExpressionTypeResult Check(FlowExpression expression, IEnvironment<Symbol> types,
        IEnvironment<IModule<Symbol>> modules, Tau expectedType)
    {
        types ??= EmptyEnvironment<Symbol>.Instance;
        modules ??= EmptyEnvironment<IModule<Symbol>>.Instance;
        var errors = new List<Located<TypeError>>();
        var type = new Checker(types, modules, BuiltInTypes.Instance, errors).Check(expression.Root);
        if (expectedType is not null && !TypeRelations.IsAssignable(type, expectedType))
        {
            errors.Add(new(new TypeError($"The result should be '{expectedType.Name}' but is '{type.Name}'", ErrorLevel.Error),
                expression.Root.Location));
        }

        return new ExpressionTypeResult(type, errors, types, modules);
    }

    /// <summary>
    /// Resolves the names in a written type; types declared in modules are written
    /// <c>Module.name</c>.
    /// </summary>
    public static TypeExpressionResult Check(TypeExpression type, IEnvironment<IModule<Symbol>> modules)
    {
        var errors = new List<Located<TypeError>>();
        var checker = new Checker(EmptyEnvironment<Symbol>.Instance, modules ?? EmptyEnvironment<IModule<Symbol>>.Instance,
            BuiltInTypes.Instance, errors);
        var resolved = checker.Resolve(type.Syntax);
        return new TypeExpressionResult(errors.Count == 0 ? resolved : null, errors);
    }
}
