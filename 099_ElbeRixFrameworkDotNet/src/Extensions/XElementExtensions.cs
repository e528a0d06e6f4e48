using System.ComponentModel;
using System.Xml.Linq;

namespace ElbeRix.Framework.DotNet.Extensions
{
    /// <summary>
    /// Reads optional attributes: a missing attribute gives null or a default instead of an exception.
    /// </summary>
    public static class XElementExtensions
    {
        public static string GetAttributeValueOrNull(this XElement elem, XName name)
        {
            return elem.Attribute(name)?.Value;
        }

        public static T GetAttributeValueOrTypeDefault<T>(this XElement elem, XName name)
        {
            return elem.GetAttributeValueOrDefault(name, default(T));
        }

        /// <summary>
        /// A missing or empty attribute gives defaultValue; any other text is converted to T
        /// invariantly (enums by name, Guids in any Guid.Parse form, bools as true/false).
        /// </summary>
        public static T GetAttributeValueOrDefault<T>(this XElement elem, XName name, T defaultValue)
        {
            var value = elem.GetAttributeValueOrNull(name);
            return string.IsNullOrEmpty(value)
                ? defaultValue
                : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
        }
    }
}
