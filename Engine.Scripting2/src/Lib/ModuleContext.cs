using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Lib;

/// <summary>
/// What library modules are built against: the universe their written types are looked up in.
/// </summary>
public sealed class ModuleContext(IEnvironment<TypeConstructor> universe)
{
    public IEnvironment<TypeConstructor> Universe { get; } = universe;
}

public sealed class Globals
{
    private Globals() { }

    public static Globals Instance { get; } = new();

    /// <summary>
    /// The context of the built-in types.
    /// </summary>
    public ModuleContext ModuleContext { get; } = new(BuiltInTypes.Instance);
}
