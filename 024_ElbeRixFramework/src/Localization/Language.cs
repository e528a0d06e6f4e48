using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ElbeRix.Framework.Localization
{
    /// <summary>
    ///   Represents a language as listed in ISO 639-1.
    /// </summary>
    public class Language : IComparable<Language>
    {
        /// <summary>
        /// Languages are loaded once from the embedded Languages.xml; every child element of the
        /// root must carry a "code" attribute, or loading throws.
        /// </summary>
        static Language()
        {
            using (var stream = typeof(Language).GetTypeInfo().Assembly.GetManifestResourceStream(typeof(Language).Namespace + ".Languages.xml"))
            {
                AllLanguages = XDocument
                    .Load(stream)
                    .Root
                    .Elements()
                    .Select(el => new Language
                    {
                        Name = el.Value,
                        Code = el.Attribute("code").Value
                    })
                    .ToArray();
            }
        }
        internal Language() { }

        public static Language GetLanguage(string languageCode)
        {
            // The comparison is exact and case-sensitive; an unknown code gives null.
            return AllLanguages.FirstOrDefault(l => l.Code == languageCode);
        }

        /// <summary>
        ///   All languages (as defined in ISO 639-1).
        /// </summary>
        public static IEnumerable<Language> AllLanguages { get; private set; }

        /// <summary>
        ///   Contains the name of the language.
        /// </summary>
        public string Name { get; internal set; }
        
        /// <summary>
        ///   Contains the code of the language (as defined in ISO 639-1).
        /// </summary>
        public string Code { get; internal set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, Code);
        }

        public int CompareTo(Language other)
        {
            // Languages sort by name, not by code.
            return Name.CompareTo(other.Name);
        }
    }
}
