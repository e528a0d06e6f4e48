using Engine.Scripting2.I18N;

namespace Engine.Scripting2.Runtime.I18N;

public static class PhrasebookExtensions
{
    /// <summary>
    /// Each phrase as a text member in the given language, or as its Root text when it has none
    /// in that language.
    /// </summary>
    public static IModule<Value> ToRuntimeModule(this Phrasebook phrasebook, string languageCode)
    {
        var texts = phrasebook.Phrases.ToDictionary(
            p => p.Key,
            p => ValueFactory.Instance.Text(languageCode is not null && p.Value.Language.TryGetValue(languageCode, out var text) ? text : p.Value.Root));
        return new Module<Value>(new DictionaryEnvironment<Value>(texts), EmptyEnvironment<IModule<Value>>.Instance);
    }
}
