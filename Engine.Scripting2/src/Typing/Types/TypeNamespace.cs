namespace Engine.Scripting2.Typing.Types;

/// <summary>
/// The module path a type name is looked up in, e.g. <c>Outer.Inner</c>.
/// </summary>
public sealed record TypeNamespace(IReadOnlyList<string> Path);
