namespace Engine.Scripting2.Typing.Types;

/// <summary>
/// Names what binds a type variable, such as a generic function. The types of this engine have no
/// variables; this is for visitors written against a wider set of kinds.
/// </summary>
public sealed record TypeVariableScope(string Binder);
