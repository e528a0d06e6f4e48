using Engine.Scripting2.Typing;

namespace Engine.Scripting2;

/// <summary>
/// A module that is built on first access; the factory runs at most once.
/// </summary>
public sealed class LazyModule<T>(Func<IModule<T>> factory) : IModule<T>
{
    private readonly Lazy<IModule<T>> _module = new(factory);

    public IEnvironment<T> Values => _module.Value.Values;

    public IEnvironment<IModule<T>> Modules => _module.Value.Modules;

    public IEnvironment<TypeConstructor> Types => _module.Value.Types;

    public IEnvironment<ITypeContainer> TypeContainers => _module.Value.TypeContainers;
}
