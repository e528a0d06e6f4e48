/*
 * Builds LINQ to XML attributes and elements from arbitrary values, stripping control characters
 * that XML 1.0 disallows from strings.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ElbeRix.Framework
{
    public class XmlCleaner
    {
        /// <summary>
        /// Matches U+0000–U+0008, U+000B–U+000C and U+000E–U+001F, which keeps tab, line feed and
        /// carriage return.
        /// </summary>
        private readonly Regex _regex = new Regex(@"[\u0000-\u0008]|[\u000B-\u000C]|[\u000E-\u001F]");

        public XAttribute NullableAttribute(string name, object value)
        {
            if (value != null && value.GetType().Name.Equals("String")) {
                return new XAttribute(name, _regex.Replace(value as string, ""));
            }
            else if (value == null) {
                return new XAttribute(name, "");
            }
            return new XAttribute(name, value);
        }

        public XElement XElement(string name, object value)
        {
            // The value must be non-null, because GetType is called on it.
            if (value.GetType().Name.Equals("string", System.StringComparison.OrdinalIgnoreCase)) {
                return new XElement(name, _regex.Replace(value as string, ""));
            }
            return new XElement(name, value);
        }
    }
}
