/*
 * String, stream and XElement wrappers around ISerializer's TextWriter and TextReader methods. The
 * XElement pair embeds the serialized text as CDATA, and DeepClone round-trips an object through a
 * string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace ElbeRix.Framework.Serialization
{
    public static class SerializerExtensions
    {
        public static string Serialize(this ISerializer self, object obj)
        {
            var output = new StringBuilder();
            var writer = new StringWriter(output);
            self.Serialize(obj, writer);
            return output.ToString();
        }

        public static T Deserialize<T>(this ISerializer self, string serialized)
        {
            // Null input is read as an empty string.
            return self.Deserialize<T>(new StringReader(serialized ?? string.Empty));
        }

        public static void Serialize(this ISerializer self, object obj, Stream stream)
        {
            // Uses UTF-8; the writer is flushed rather than disposed, because disposing it would
            // also close the caller's stream.
            var writer = new StreamWriter(stream, Encoding.UTF8);
            self.Serialize(obj, writer);
            writer.Flush();
            stream.Flush();
        }

        public static T Deserialize<T>(this ISerializer self, Stream stream)
            => self.Deserialize<T>(new StreamReader(stream));

        public static T DeepClone<T>(this ISerializer self, T obj) where T : new()
        {
            var serialized = self.Serialize(obj);
            return self.Deserialize<T>(serialized);
        }

        public static XElement SerializeToXElement(this ISerializer serializer, object obj, string xElementName)
        {
            var serialized = serializer.Serialize(obj);
            // CDATA keeps the serialized text as one text node, which DeserializeFromXElement
            // expects as the element's first node.
            return new XElement(xElementName, new XCData(serialized));
        }

        public static T DeserializeFromXElement<T>(this ISerializer serializer, XElement element)
        {
            var xcData = element.FirstNode as XCData;
            // Any other first node, or none at all, throws.
            if (xcData == null)
                throw new Exception("");
            return serializer.Deserialize<T>(xcData.Value);
        }
    }
}
