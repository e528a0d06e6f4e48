namespace Engine.Scripting2.Typing;

/// <summary>
/// The universe of type names every script can use, e.g. <c>text</c> or <c>number</c>.
/// </summary>
public static class BuiltInTypes
{
    public static IEnvironment<TypeConstructor> Instance { get; } = new DictionaryEnvironment<TypeConstructor>(
        new[] { Tau.Text, Tau.Number, Tau.Boolean, Tau.DateTime, Tau.Binary, Tau.Null, Tau.Nothing, Tau.Any, Tau.Unknown, Tau.UnknownPrimitive }
            .ToDictionary(t => t.Name, t => new TypeConstructor(t)));
}
