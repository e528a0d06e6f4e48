/*
 * Picks a property's display name in the given language, falling back to its variable name when
 * the translation is null or empty.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedPublicPropertyDescriptionExtensions
    {
        public static string GetDisplayName(this SharedPublicPropertyDescription property, string languageCode)
        {
            return property.DisplayName.GetTranslationOrNull(languageCode).IfNullOrEmpty(property.VariableName);
        }
    }
}
