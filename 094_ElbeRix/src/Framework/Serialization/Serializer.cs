/*
 * Extension helpers that run an ISerializer against strings, streams and XML elements, all through
 * its reader and writer methods. The string forms support DeepClone, which round-trips an object
 * through text, and the XElement forms, which store that text as a CDATA child.
 */
namespace ElbeRix.Framework.Serialization
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Linq;
    public static class SerializerExtensions
    {
        public static string Serialize(this ISerializer self, object obj)
        {
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);

            self.Serialize(obj, sw);

            return sb.ToString();
        }

        public static T Deserialize<T>(this ISerializer self, string serialized)
        {
            // A null string deserializes the same way as an empty one.
            return self.Deserialize<T>(new StringReader(serialized ?? string.Empty));
        }

        public static void Serialize(this ISerializer self, object obj, Stream stream)
        {
            // Writes UTF-8. The writer is flushed but not disposed, so the caller's stream stays
            // open.
            var sw = new StreamWriter(stream, Encoding.UTF8);
            self.Serialize(obj, sw);
            sw.Flush();
            stream.Flush();
        }

        public static T Deserialize<T>(this ISerializer self, Stream stream)
        {
            return self.Deserialize<T>(new StreamReader(stream));
        }

        public static T DeepClone<T>(this ISerializer self, T obj)
            where T : new()
        {
            return self.Deserialize<T>(self.Serialize(obj));
        }

        public static XElement SerializeToXElement(this ISerializer serializer, object obj, string xElementName)
        {
            var serialized = serializer.Serialize(obj);
            return new XElement(xElementName, new XCData(serialized));
        }

        public static T DeserializeFromXElement<T>(this ISerializer serializer, XElement element)
        {
            var serialized = element.FirstNode as XCData;
            // Any first node other than CDATA, or no child at all, throws.
            if (serialized == null)
                throw new Exception();

            return serializer.Deserialize<T>(serialized.Value);
        }
    }

    public partial class SerializerWithObjectTypeNameHandling : ISerializerWithObjectTypeNameHandling
    {
    }
}
