/*
 * Lists two element kinds, Title and Description, numbered 0 and 1.
 */
namespace ElbeRix.Portal.TranslationEngine.Enums
{
    public enum TranslationElementType
    {
        Title,
        Description,
    }
}
