/*
 * Holds one TemplateString per language code and picks which one to show. Instances are built
 * through the factory methods or the language-list constructor, and the translation array is not
 * changed after that. Lookup goes through GetTranslationOrDefault, which falls back to the first
 * translation with content, while the indexer returns only an exact match. Packing writes a
 * code-to-value dictionary, and Unpack rebuilds the object from it through FromEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Text
{
    public class LocalizedTemplateString : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Kept in the order given; lookups scan it linearly and the first match wins, so a
        /// duplicated language code hides later entries from exact-code lookups.
        /// </summary>
        private readonly Translation[] translations;

        /// <summary>
        /// Has no translations at all, so LanguageCount is 0, the indexer yields null and
        /// GetTranslationOrDefault falls through to TemplateString.Empty.
        /// </summary>
        private static LocalizedTemplateString empty = new LocalizedTemplateString(Enumerable.Empty<String>());
        public static LocalizedTemplateString Empty
        {
            get { return empty; }
        }

        public LocalizedTemplateString(IEnumerable<string> languages)
        {
            // Each listed language gets an empty template, so the language is present but
            // GetTranslationOrDefault still treats it as having no content; a null or empty code
            // throws from Translation.
            translations = languages.Select(l => new Translation(l, new TemplateString(string.Empty, FlowScriptVersion.Orig))).ToArray();
        }

        private LocalizedTemplateString(IEnumerable<Translation> translations)
        {
            this.translations = translations.ToArray();
        }

        public static LocalizedTemplateString FromEnumerable<T>(IEnumerable<T> sequence, Func<T, string> langSelector, Func<T, TemplateString> valueSelector)
        {
            // Both selectors run once per element as the sequence is copied into the array; an
            // empty code or null value from them throws.
            return new LocalizedTemplateString(sequence.Select(x => new Translation(langSelector(x), valueSelector(x))));
        }

        public static LocalizedTemplateString FromDictionary(IDictionary<string, TemplateString> dict)
        {
            return new LocalizedTemplateString(dict.Select(pair => new Translation(pair.Key, pair.Value)));
        }

        public static LocalizedTemplateString FromTemplateString(string languageCode, TemplateString value)
        {
            return new LocalizedTemplateString(Enumerable.Repeat(new Translation(languageCode, value), 1));
        }

        public static LocalizedTemplateString FromString(string languageCode, string value)
        {
            return new LocalizedTemplateString(Enumerable.Repeat(new Translation(languageCode, new TemplateString(value, FlowScriptVersion.Orig)), 1));
        }

        public int LanguageCount { get { return translations.Length; } }

        public IEnumerable<string> LanguageCodes { get { return translations.Select(t => t.LanguageCode); } }

        public IEnumerable<TemplateString> Translations { get { return translations.Select(t => t.Value); } }

        public ValueTask<string> ResolveToString(ITrinketSpace trinkets, string languageCode)
        {
            return GetTranslationOrDefault(languageCode).ResolveToString(trinkets);
        }

        public TemplateString GetTranslationOrDefault(string languageCode)
        {
            // Exact, case-sensitive match; a null code, as passed by the parameterless overload,
            // never matches because Translation rejects null and empty codes.
            var chosen = translations.FirstOrDefault(t => t.LanguageCode == languageCode);

            // Missing or empty content falls back to the first translation that has segments.
            // Example: with en empty and de holding Hallo, asking for en or fr both yield the de
            // template.
            if (chosen == null || chosen.Value.IsEmpty)
            {
                if (translations.Any(t => !t.Value.IsEmpty))
                {
                    chosen = translations.First(t => !t.Value.IsEmpty);
                }
            }

            // When no translation has content, chosen is either null or the empty match, and
            // either way the result is an empty template.
            return chosen.Return(t => t.Value, TemplateString.Empty);
        }

        /// <summary>
        /// With no language asked for, the first translation with content.
        /// </summary>
        public TemplateString GetTranslationOrDefault()
        {
            return GetTranslationOrDefault(null);
        }

        public TemplateString this[string languageCode]
        {
            get
            {

                // Unlike GetTranslationOrDefault there is no fallback: an unknown code gives null,
                // and an existing empty translation is returned as is.
                var chosen = translations.FirstOrDefault(t => t.LanguageCode == languageCode);
                return chosen.Return(t => t.Value, null);
            }
        }

        public async ValueTask CheckExpressions(IVariableSpace variables, VariableUsage scopeOrNull)
        {
            // Translations are checked one after another for string output, so each must resolve
            // to simple values; the first that throws stops the loop.
            foreach (var translation in translations)
            {
                await translation.Value.CheckExpressionsForStringOutput(variables, scopeOrNull);
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Values are looked up through the indexer by code; for a duplicated code the indexer
            // returns the first entry's value each time.
            return new PackedLocalizedTemplateString()
            {
                Translations = Packer.PackDictionary(this.LanguageCodes, this.LanguageCodes.Select(l => this[l]).Cast<ICanBePacked>(), packingContext)
            };
        }

        public static LocalizedTemplateString Unpack(PackedLocalizedTemplateString packed, PackingContext context)
        {
            // Each unpacked pair becomes a translation, in the order the unpacker yields them.
            return FromEnumerable(
                Unpacker.UnpackDictionary<TemplateString>(packed.Translations, context),
                p => p.Key,
                p => p.Value);
        }

        private class Translation
        {
            public Translation(string languageCode, TemplateString value)
            {
                // Because no stored code can be null or empty, a null code passed to a lookup
                // never matches anything.
                if (string.IsNullOrEmpty(languageCode)) { throw new ArgumentException("Argument 'languageCode' must not be null or empty."); }
                this.LanguageCode = languageCode;
                this.Value = value ?? throw new ArgumentNullException("value");
            }

            public string LanguageCode { get; private set; }

            public TemplateString Value { get; private set; }
        }
    }
}
