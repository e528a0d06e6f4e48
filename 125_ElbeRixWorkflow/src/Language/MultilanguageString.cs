using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Workflow.Scripting;
using ElbeRix.Workflow.Variables;
using Newtonsoft.Json;

namespace ElbeRix.Workflow.Language
{
    /// <summary>
    /// Represents a string in multiple languages.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(JsonMultilanguageStringConverter))]
    public class MultilanguageString : IMultilanguageString, IExpressionContainer
    {
        /// <summary>
        /// Represents the string in one language.
        /// </summary>
        [Serializable]
        public class LanguageString
        {
            /// <summary>
            /// Gets or sets the language code.
            /// </summary>
            /// <value>
            /// The language code.
            /// </value>
            public string LanguageCode { get; set; }
            /// <summary>
            /// Gets or sets the text.
            /// </summary>
            /// <value>
            /// The text.
            /// </value>
            public VariableString Text { get; set; }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                return this.LanguageCode;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilanguageString"/> class.
        /// </summary>
        public MultilanguageString()
        {
            Strings = new List<LanguageString>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilanguageString"/> class.
        /// </summary>
        /// <param name="languages">The languages.</param>
        public MultilanguageString(IEnumerable<string> languages)
        {
            // Each listed language starts with an empty VariableString; duplicate codes become
            // duplicate entries.
            Strings = languages.Select(l => new LanguageString { LanguageCode = l, Text = new VariableString() }).ToList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilanguageString"/> class.
        /// </summary>
        /// <param name="languages">The languages.</param>
        public MultilanguageString(IEnumerable<KeyValuePair<string, string>> languages)
        {
            // Codes are kept as given, not lowercased or trimmed, unlike codes added through the
            // indexer.
            Strings = languages.Select(l => new LanguageString { LanguageCode = l.Key, Text = new VariableString(l.Value) }).ToList();
        }

        /// <summary>
        /// Gets or sets the strings contained in this multilanguage string.
        /// </summary>
        public List<LanguageString> Strings { get; set; }

        /// <summary>
        /// Gets the giben string in the first language available in the given languages.
        /// </summary>
        /// <param name="languageCodes">The language codes.</param>
        /// <returns>String in the first language specified, or first non-empty string if the first specified language does not exist in the multi-language string.</returns>
        /// <exception cref="System.ArgumentNullException">languageCodes cannot be null.</exception>
        /// <exception cref="System.ArgumentException">Language code cannot be null or empty.</exception>
        public VariableString FirstOrEmpty(params string[] languageCodes) => FirstOrEmpty((IEnumerable<string>)languageCodes);

        public VariableString FirstOrEmpty(IEnumerable<string> languageCodes)
        {
            if(languageCodes == null)                               { throw new ArgumentNullException("languageCodes"); }
            if (languageCodes.Any(string.IsNullOrEmpty))            { throw new ArgumentException("Language code cannot be null or empty.", "languageCodes"); }

            // Picks the first requested code that has non-empty text, comparing codes
            // case-insensitively after trimming. Example: for ["de", "en"] with "de" empty and
            // "en" holding "Hi", "en" is chosen.
            var languageCode = languageCodes.FirstOrDefault(x => Strings.Any(y => y.LanguageCode.ToLower().Trim() == x.ToLower().Trim() && y.Text.ToString() != ""));
            // When no requested code matches, this returns the text of the first entry even if it
            // is empty, or a new empty VariableString when Strings is empty.
            return languageCode == null ? Strings.Select(x => x.Text).FirstOrDefault() ?? new VariableString("") : Strings.First(x => x.LanguageCode.ToLower().Trim() == languageCode.ToLower().Trim()).Text;
        }

        /// <summary>
        /// Gets or sets the string with the given language.
        /// </summary>
        /// <value>
        /// The string associated with <paramref name="language"/>.
        /// </value>
        /// <param name="language">The language.</param>
        /// <returns>String in the first language specified, or first non-empty string if the first specified language does not exist in the multi-language string.</returns>
        public VariableString this[string language]
        {
            // Falls back to "en" when the language has no non-empty text, then to the first entry.
            get { return this.FirstOrEmpty(new[] { language, "en" }); }
            // Stored codes are lowercased but not trimmed for matching, and new entries are stored
            // lowercased and trimmed; " DE" and "de" thus update the same entry.
            set
            {
                // If there isn't any string matching the given language
                if (Strings.All(s => s.LanguageCode.ToLower() != language.ToLower().Trim()))
                    Strings.Add(new LanguageString { LanguageCode = language.ToLower().Trim(), Text = value });
                else
                    Strings.First(s => s.LanguageCode.ToLower() == language.ToLower().Trim()).Text = value;
            }
        }

        /// <summary>
        /// Sets the languages.
        /// </summary>
        /// <param name="languageCodes">The language codes.</param>
        public void SetLanguages(IEnumerable<string> languageCodes)
        {
            // The result follows the order of languageCodes; entries for codes not listed are
            // dropped, and listed codes without an entry get empty text.
            Strings = languageCodes.Select(lc =>
                     {
                         var s = GetLanguageStringOrNull(lc);
                         if (s == null)
                         {
                             s = new LanguageString { LanguageCode = lc, Text = new VariableString() };
                         }
                         return s;
                     }).ToList();

        }

        /// <summary>
        /// Gets the variable references.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<WorkflowVariableReference> GetVariableReferences()
        {
            return Strings.SelectMany(s => s.Text.VariableReferences);
        }


        /// <summary>
        /// Checks the expressions.
        /// </summary>
        /// <param name="variableSpace">The variable space.</param>
        public void CheckExpressions(WorkflowVariableCollection variableSpace)
        {
            // This overload checks without a scope (null); the two-argument overload passes one
            // through.
            foreach (var str in Strings.Select(s => s.Text))
            {
                str.CheckExpressions(variableSpace, null);
            }
        }

        private LanguageString GetLanguageStringOrNull(string languageCode)
        {
            // Case-insensitive match, so SetLanguages(["EN"]) keeps an existing "en" entry.
            return Strings.FirstOrDefault(s => string.Equals(s.LanguageCode, languageCode, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets whether the multilanguage string has all entries equal to each other.
        /// </summary>
        public bool AreAllLanguagesEqual
        {
            get
            {
                // An empty list counts as all equal.
                if (!this.Strings.Any())
                {
                    return true;
                }
                // Compares rendered text, so two entries are equal when ToString gives the same
                // result.
                var valueForMatch = this.Strings.First().Text.ToString();
                return this.Strings.Skip(1).All(s => s.Text.ToString() == valueForMatch);
            }
        }

        /// <summary>
        /// Saves the instance to an XML stream.
        /// </summary>
        /// <returns>An <see cref="XElement"/> instance.</returns>
        public IEnumerable<XElement> GetXElements(XName name)
        {
            throw new NotImplementedException("Figure out the XML serialization here.");
        }

        /// <summary>
        /// Checks the expressions.
        /// </summary>
        /// <param name="variableSpace">The variable space.</param>
        /// <param name="scope"></param>
        public void CheckExpressions(WorkflowVariableCollection variableSpace, VariableUsage scope)
        {
            foreach (var str in Strings.Select(s => s.Text))
            {
                str.CheckExpressions(variableSpace, scope);
            }
        }
    }

    public class JsonMultilanguageStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes a plain object mapping each language code to its text's ToString form; two
            // entries with the same code make ToDictionary throw.
            serializer.Serialize(writer, ((MultilanguageString)value).Strings.ToDictionary(x => x.LanguageCode, x => x.Text.ToString()));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var x =  serializer.Deserialize<Dictionary<string, string>>(reader);
            // A JSON null deserializes to a null MultilanguageString rather than an empty one.
            if(x == null)
            {
                return null;
            }

            return new MultilanguageString(x);
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(MultilanguageString));
        }
    }
}
