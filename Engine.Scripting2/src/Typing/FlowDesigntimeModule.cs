using Engine.Scripting2.Parsing;
using Engine.Scripting2.Syntax;

namespace Engine.Scripting2.Typing;

/// <summary>
/// The symbols of a module program, for checking scripts that use the module. A member's type is
/// its written type, or else the type of its value or body; a member whose type needs itself
/// is unknown.
/// </summary>
public static class FlowDesigntimeModule
{
    /// <summary>
    /// The program is parsed and typed when the module is first used. A syntax error is thrown
    /// then, naming the module.
    /// </summary>
    public static IModule<Symbol> Parse(string name, FlowProgram program) => Parse(name, program, BuiltInTypes.Instance);

    internal static IModule<Symbol> Parse(string name, FlowProgram program, IEnvironment<TypeConstructor> universe)
        => new LazyModule<Symbol>(() =>
        {
            IReadOnlyList<Declaration> members;
            try
            {
                members = program.Members;
            }
            catch (ParseException e)
            {
                throw new ParseException($"Module '{name}': {e.Message}", e.Location);
            }

            return Build(members, universe);
        });

    private static IModule<Symbol> Build(IReadOnlyList<Declaration> members, IEnvironment<TypeConstructor> universe)
    {
        var modules = new DictionaryEnvironment<IModule<Symbol>>(members.OfType<ModuleDeclaration>().ToDictionary(
            m => m.Name,
            m => (IModule<Symbol>)new LazyModule<Symbol>(() => Build(m.Members, universe))));

        ModuleBindings<Symbol> bindings = null;
        Checker CheckerWith(IEnvironment<Symbol> types) => new(types, modules, universe, []);

        bindings = new ModuleBindings<Symbol>(members, declaration =>
        {
            var checker = CheckerWith(bindings);
            var type = declaration switch
            {
                LetDeclaration let => let.Annotation is null ? checker.Check(let.Value) : checker.Resolve(let.Annotation),
                FunctionDeclaration function => FunctionType(function, checker),
                _ => Tau.Unknown
            };
            return type.ToSymbol(UnknownOrigin.Instance);
        }, _ => Tau.Unknown.ToSymbol(UnknownOrigin.Instance));

        return new Module<Symbol>(bindings.Public(), modules);

        Tau FunctionType(FunctionDeclaration function, Checker checker)
        {
            var parameters = function.Parameters.Select(p => (p.Name, Type: checker.Resolve(p.Type))).ToList();
            var body = CheckerWith(bindings.Extend(new DictionaryEnvironment<Symbol>(
                parameters.ToDictionary(p => p.Name, p => p.Type.ToSymbol(UnknownOrigin.Instance)))));
            return Tau.Function(parameters.Select(p => p.Type).ToList(),
                function.ReturnType is null ? body.Check(function.Body) : checker.Resolve(function.ReturnType));
        }
    }
}
