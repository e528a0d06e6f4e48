using Engine.Scripting2.Typing;

namespace Engine.Scripting2;

/// <summary>
/// A named group of bindings that scripts reach as <c>Module.member</c>: values at run time,
/// symbols at design time. Nested modules are reached as <c>Module.Inner.member</c>.
/// </summary>
public interface IModule<T> : ITypeContainer
{
    IEnvironment<T> Values { get; }

    IEnvironment<IModule<T>> Modules { get; }
}

/// <summary>
/// A module over given environments; it declares no types of its own.
/// </summary>
internal sealed class Module<T>(IEnvironment<T> values, IEnvironment<IModule<T>> modules) : IModule<T>
{
    public IEnvironment<T> Values { get; } = values;

    public IEnvironment<IModule<T>> Modules { get; } = modules;

    public IEnvironment<TypeConstructor> Types => EmptyEnvironment<TypeConstructor>.Instance;

    public IEnvironment<ITypeContainer> TypeContainers => Modules.Select(m => (ITypeContainer)m);
}
