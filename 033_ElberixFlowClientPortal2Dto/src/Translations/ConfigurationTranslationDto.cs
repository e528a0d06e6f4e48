/*
 * Immutable record of a translation key change: the previous key, the current key and the value,
 * all set once in the constructor.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Translations;

public class ConfigurationTranslationDto
{
    public string PreviousTranslationKey { get; }
    public string CurrentTranslationKey { get; }
    public string Value { get; }

    public ConfigurationTranslationDto(string previousTranslationKey, string currentTranslationKey, string value)
    {
        PreviousTranslationKey = previousTranslationKey;
        CurrentTranslationKey = currentTranslationKey;
        Value = value;
    }
}
