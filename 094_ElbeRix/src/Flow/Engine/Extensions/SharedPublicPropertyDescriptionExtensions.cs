/*
 * Computes a property's display name from its translated display name, passing the variable name
 * as the fallback to IfNullOrEmpty.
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
