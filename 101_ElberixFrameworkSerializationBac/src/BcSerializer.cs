/*
 * Static entry points that turn objects into JSON text, streams or CDATA-wrapped XML, and back
 * again. Plain writes use one shared serializer with no converter. Versioned writes build a
 * serializer with DcJsonConverter, which can downgrade objects to the versions listed in
 * typeVersions. Every read builds a serializer with BcJsonConverter, which migrates older JSON
 * through GetFromPreviousVersion. All of them use TypeNameHandling.Auto, so $type is written only
 * where the runtime type differs from the declared one.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public class BcSerializer
    {
        private static JsonSerializer Serializer { get; } = new JsonSerializer
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize
        };

        public static String Serialize(object obj)
        {
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder))
            {
                Serializer.Serialize(writer, obj);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Both the writer and the stream are flushed. With close set to false, neither writer is
        /// closed, so the caller's stream stays open.
        /// </summary>
        public static void Serialize(object obj, Stream stream, bool close)
        {
            var sw = new StreamWriter(stream, Encoding.UTF8);
            var writer = new JsonTextWriter(sw);
            Serializer.Serialize(writer, obj);
            sw.Flush();
            stream.Flush();

            if (!close) return;

            writer.Close();
            sw.Dispose();
        }

        public static String Serialize(object obj, System.Collections.Generic.Dictionary<string, int> typeVersions)
        {
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder))
            {
                CreateDcSerializerWithConverter(typeVersions).Serialize(writer, obj);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Disposing the writers at the end also closes the caller's stream, unlike the close flag
        /// of the overload above.
        /// </summary>
        public static void Serialize(object obj, System.Collections.Generic.Dictionary<string, int> typeVersions, Stream stream)
        {
            using (var sw = new StreamWriter(stream, Encoding.UTF8))
            using (var writer = new JsonTextWriter(sw))
            {
                CreateDcSerializerWithConverter(typeVersions).Serialize(writer, obj);
                sw.Flush();
                stream.Flush();
            }
        }

        public static XElement SerializeToXElement(object obj, string xElementName)
            => new XElement(xElementName, new XCData(Serialize(obj)));

        /// <summary>
        /// Disposing the readers also closes the stream that was passed in.
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            using (var reader = new JsonTextReader(sr))
            {
                return CreateBcSerializerWithConverter().Deserialize<T>(reader);
            }
        }

        public static object Deserialize(Stream stream, Type type)
        {
            using (var sr = new StreamReader(stream))
            using (var reader = new JsonTextReader(sr))
            {
                return CreateBcSerializerWithConverter().Deserialize(reader, type);
            }
        }

        public static T Deserialize<T>(string serialized)
        {
            using (var sr = new StringReader(serialized))
            using (var reader = new JsonTextReader(sr))
            {
                return CreateBcSerializerWithConverter().Deserialize<T>(reader);
            }
        }

        public static object Deserialize(string serialized, Type type)
        {
            using (var sr = new StringReader(serialized))
            using (var reader = new JsonTextReader(sr))
            {
                return CreateBcSerializerWithConverter().Deserialize(reader, type);
            }
        }

        /// <summary>
        /// Reads from the wrapped JObject, so a migration can edit the metadata first and then
        /// deserialize the result with the same converter.
        /// </summary>
        public static T DeserializeArchive<T>(BcJObject jObject)
            => CreateBcSerializerWithConverter().Deserialize<T>(jObject.CreateReader());

        public static T DeserializeFromXElement<T>(XElement element)
        {
            // Expects the layout SerializeToXElement writes, with the JSON held in a CDATA section
            // as the element's first node.
            if (!(element.FirstNode is XCData cData))
                throw new Exception("Unable to deserialize XElement to object. FirstNode is not XCData");

            return Deserialize<T>(cData.Value);
        }

        /// <summary>
        /// Each call gets a new serializer and converter, so the converter's blocked type cannot
        /// carry over from one call to the next.
        /// </summary>
        private static JsonSerializer CreateBcSerializerWithConverter()
        {
            var serializer = new JsonSerializer
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };

            serializer.Converters.Add(new BcJsonConverter());

            return serializer;
        }

        /// <summary>
        /// typeVersions maps a type full name to the version to write. Types missing from it are
        /// written at their current version.
        /// </summary>
        private static JsonSerializer CreateDcSerializerWithConverter(System.Collections.Generic.Dictionary<string, int> typeVersions)
        {
            var serializer = new JsonSerializer
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };

            serializer.Converters.Add(new DcJsonConverter
            {
                TypeVersions = typeVersions
            });

            return serializer;
        }
    }
}
