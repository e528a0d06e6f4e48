namespace Engine.Scripting2.Typing;

/// <summary>
/// Something that declares named types and may hold further containers, as modules do.
/// </summary>
public interface ITypeContainer
{
    IEnvironment<TypeConstructor> Types { get; }

    IEnvironment<ITypeContainer> TypeContainers { get; }
}
