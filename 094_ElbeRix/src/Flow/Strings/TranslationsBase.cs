/*
 * Looks up named strings in an XML document for one language code, falling back to the document's
 * default language and then to the name itself.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Flow.Strings
{
    /// <summary>
    /// Base class providing language-based translations of strings, read from an XML document.
    /// </summary>
    public class TranslationsBase
    {
        public static XDocument DefaultTranslations
        {
            get
            {
                // A new document is read from this fixed file path on each access.
                return XDocument.Load(XmlReader.Create("K:\\Fury\\ElbeRix.Flow.WinCE\\ElbeRix.Flow.Flow6WinCEClassLibrary\\ElbeRix.Flow.Strings\\Strings.xml"));
            }
        }
        private XDocument document;
        private string languageCode;
        public TranslationsBase()
        {
        }
        public TranslationsBase(XDocument document, string languageCode)
        {
            this.document = document;
            this.languageCode = languageCode;
        }

        protected string GetString(string name)
        {
            // Takes the first child of the root whose name attribute equals the requested name.
            var node = document.Root.Elements().FirstOrDefault(e => e.Attribute("name").Value == name);
            if (node == null) return name;
            // Without a child element for the language code, uses the child named by the root's
            // default attribute.
            return node.Element(languageCode) != null ? node.Element(languageCode).Value :
                                                        node.Element(document.Root.Attribute("default").Value).Value;
        }
    }
}
