/*
 * Translates multilanguage strings and localized templates into the current language, which is
 * read from the supplied function at each call rather than fixed at construction.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Client.Runtime
{
    public class TranslationResolver : ITranslationResolver
    {
        public Func<string> LanguageCodeFunc { get; }

        public TranslationResolver(Func<string> languageCodeFunc)
        {
            LanguageCodeFunc = languageCodeFunc;
        }

        /// <summary>
        /// A null string, or one with no translation for the current language, yields an empty
        /// string rather than null.
        /// </summary>
        public string Translate(SharedMultilanguageString multilanguageString)
        {
            if (multilanguageString == null)
            {
                return string.Empty;
            }

            return multilanguageString.GetTranslationOrNull(LanguageCodeFunc()) ?? string.Empty;
        }

        /// <summary>
        /// Template placeholders are resolved against the given trinket space; a null template
        /// returns an empty string.
        /// </summary>
        public async Task<string> Translate(LocalizedTemplateString localizedTemplateString, ITrinketSpace trinketSpace)
        {
            if (localizedTemplateString == null)
            {
                return string.Empty;
            }

            return await localizedTemplateString.ResolveToString(trinketSpace, LanguageCodeFunc());
        }
    }
}
