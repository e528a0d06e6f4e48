/*
 * Loads a process-wide table of translated strings from XML, keyed by entry name and then by
 * language code, and resolves lookups in each instance's language. The static constructor loads
 * the embedded resource, while the document-taking constructor rebuilds the shared table for every
 * instance. GetString falls back from the instance language to the default language, then to the
 * name itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ElbeRix.Flow.Strings
{
    public abstract class TranslationsBase
    {
        public const string
            DEFAULT_LANGUAGE_CODE = "en";

        private static string DefaultLanguageCode;
        /// <summary>
        /// Static and shared, so any SetupBase call changes the lookups of all existing instances.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> _translations;
        private string languageCode;

        static TranslationsBase()
        {
            _translations = new Dictionary<string, Dictionary<string, string>>();
            SetupBase(GetDefaultDocument());
        }

        private static void SetupBase(XDocument document)
        {
            // A null document reloads the embedded resource.
            var doc = document ?? GetDefaultDocument();
            _translations.Clear();
            // Only elements with a name attribute become entries, with their child elements' local
            // names as language codes; a duplicate name or language throws from ToDictionary.
            _translations = doc.Root.Elements()
                .Where(e => e.Attribute("name") != null)
                .ToDictionary(
                    e => e.Attribute("name").Value,
                    e => e.Elements().ToDictionary(x => x.Name.LocalName, x => x.Value)
                );

            DefaultLanguageCode = doc.Root?.Attribute("default")?.Value ?? DEFAULT_LANGUAGE_CODE;
        }

        private static XDocument GetDefaultDocument()
        {
            return XDocument.Load(typeof(TranslationsBase).GetTypeInfo().Assembly.GetManifestResourceStream("ElbeRix.Flow.Strings.Strings.xml"));
        }

        protected TranslationsBase()
        {
            languageCode = DefaultLanguageCode;
        }

        protected TranslationsBase(string languageCode)
        {
            this.languageCode = languageCode;
        }

        protected TranslationsBase(XDocument document, string languageCode)
        {
            SetupBase(document);
            this.languageCode = languageCode;
        }

        public void ChangeLanguageCode(string langCode)
        {
            languageCode = langCode;
        }

        public IReadOnlyDictionary<string, string> GetAllTranslations(string name)
        {
            if (_translations.TryGetValue(name, out var langDictionary)) return langDictionary;
            // An unknown name yields one entry under the empty key holding the name.
            return new Dictionary<string, string> {{"", name}};
        }

        protected string GetString(string name)
        {
            // For example, language "de" with only an "en" child returns the "en" text, and an
            // unknown name returns the name.
            if (!_translations.TryGetValue(name, out var langDictionary)) return name;
            if (langDictionary.TryGetValue(languageCode, out var translation)) return translation;
            if (langDictionary.TryGetValue(DefaultLanguageCode, out var defaultTranslation)) return defaultTranslation;
            return name;
        }
    }
}
