/*
 * Loads the list of supported languages once from an embedded XML resource and lets callers look
 * one up by code. Each Language is created internally with a display name and a code, and
 * languages compare by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Framework.Localization
{
    public class Language : IComparable<Language>
    {
        #region Static
        public static IEnumerable<Language> AllLanguages { get; private set; }

        static Language()
        {
            // Runs once per application domain, before first use. If the resource named here is
            // missing, the stream is null and the type fails to initialize.
            using (Stream str = typeof(Language).GetTypeInfo().Assembly.GetManifestResourceStream("ElbeRix.Framework.Localization.Languages.xml"))
            {
                // Each child element of the root becomes one Language: the element text is Name
                // and the "code" attribute is Code. ToArray builds the list before the stream is
                // disposed.
                AllLanguages = (from el in XDocument.Load(XmlReader.Create(str)).Root.Elements()
                                select new Language
                                {
                                    Name = el.Value,
                                    Code = el.Attribute("code").Value
                                }).ToArray();
            }
        }

        internal Language()
        {
        }

        public static Language GetLanguage(string languageCode)
        {
            // Exact, case-sensitive match on Code. It returns null when no language has that code.
            return AllLanguages.FirstOrDefault(l => l.Code == languageCode);
        }
        #endregion

        #region Properties
        public string Name { get; internal set; }
        public string Code { get; internal set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, Code);
        }
        #endregion

        #region IComparable<Language> Members
        public int CompareTo(Language other)
        {
            // Culture-sensitive comparison of Name, so sorting orders languages by display name.
            // other must not be null.
            return Name.CompareTo(other.Name);
        }
        #endregion
    }
}
