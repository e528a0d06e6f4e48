/*
 * Two states that tell whether a value has been translated or is still untranslated.
 */
namespace ElbeRix.Portal.DAL.Enums
{
    public enum TranslationValueType
    {
        Translated,
        Untranslated
    }
}
