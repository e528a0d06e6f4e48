using Engine.Scripting2.Typing;

namespace Engine.Scripting2.I18N;

/// <summary>
/// One translatable text: Root is used for languages that Language has no text for.
/// </summary>
public sealed record Phrase(string Name, string Root, IReadOnlyDictionary<string, string> Language);

/// <summary>
/// A module of texts in several languages. At design time each phrase is a text member; at run
/// time the module holds the texts of one language.
/// </summary>
public sealed class Phrasebook : IModule<Symbol>
{
    public Phrasebook(IReadOnlyDictionary<string, Phrase> phrases)
    {
        Phrases = phrases;
        Values = new DictionaryEnvironment<Phrase>(phrases).Select(_ => Tau.Text.ToSymbol(UnknownOrigin.Instance));
    }

    internal IReadOnlyDictionary<string, Phrase> Phrases { get; }

    public IEnvironment<Symbol> Values { get; }

    public IEnvironment<IModule<Symbol>> Modules => EmptyEnvironment<IModule<Symbol>>.Instance;

    public IEnvironment<TypeConstructor> Types => EmptyEnvironment<TypeConstructor>.Instance;

    public IEnvironment<ITypeContainer> TypeContainers => EmptyEnvironment<ITypeContainer>.Instance;
}
