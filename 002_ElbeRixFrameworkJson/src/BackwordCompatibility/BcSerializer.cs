/*
 * Static entry point for JSON round trips. Writing uses one shared serializer that embeds type
 * names and skips reference loops. Reading uses a second, lazily built serializer with the same
 * settings plus BcJsonConverter, so version upgrades happen only on the way in. The XElement
 * methods wrap the JSON text in a CDATA node and unwrap it again.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    #region from .Net Framework
    public class BcSerializer
    {
        static JsonSerializer Serializer { get; set; } = new JsonSerializer()
        {
            TypeNameHandling = TypeNameHandling.All,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            SerializationBinder = new DotFrameworkToNetCompatibleSerializationBinder(),
            MaxDepth = 32767
        };

        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();

            using (var writer = new StringWriter(sb))
            {
                Serializer.Serialize(writer, obj);

                return sb.ToString();
            }
        }
        /// <summary>
        /// Writes UTF-8 and flushes both the writer and the stream; with close false the writers
        /// are left undisposed so the caller's stream stays open, while with close true disposing
        /// the StreamWriter also closes the stream.
        /// </summary>
        public static void Serialize(object obj, Stream stream, bool close)
        {
            var sw = new StreamWriter(stream, Encoding.UTF8);
            var jsonWriter = new JsonTextWriter(sw);
            Serializer.Serialize(jsonWriter, obj);
            sw.Flush();
            stream.Flush();

            if (close)
            {
                jsonWriter.Close();
                sw.Dispose();
            }
        }
        public static XElement SerializeToXElement(object obj, string xElementName)
        {
            var serializedStr = Serialize(obj);
            var cData = new XCData(serializedStr);
            return new XElement(xElementName, cData);
        }

        /// <summary>
        /// Disposing the StreamReader also closes the given stream once reading ends.
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            using (var sr = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(sr))
                return CreateBcSerializerWithConverter().Deserialize<T>(jsonReader);
        }
        public static T Deserialize<T>(string serialized)
        {
            using (var sr = new StringReader(serialized))
            using (var jsonReader = new JsonTextReader(sr))
                return CreateBcSerializerWithConverter().Deserialize<T>(jsonReader);
        }
        public static T DeserializeFromXElement<T>(XElement element)
        {
            // Only a CDATA first node is accepted, which matches what SerializeToXElement
            // produces; a text or element first node throws.
            var cData = (element.FirstNode as XCData);
            if (cData == null)
            {
                throw new Exception("Unable to deserialize XElement to object. FirstNode is not XCData");
            }
            return BcSerializer.Deserialize<T>(cData.Value);
        }

        /// <summary>
        /// Cached after the first call; the single BcJsonConverter inside it is shared by every
        /// later read, which is why that converter keeps its blocked type per thread.
        /// </summary>
        static JsonSerializer _bcJsonSerializer;
        private static JsonSerializer CreateBcSerializerWithConverter()
        {
            JsonSerializer serializer = _bcJsonSerializer;
            if (serializer == null)
            {
                serializer = new JsonSerializer
                {
                    TypeNameHandling = TypeNameHandling.All,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    SerializationBinder = new DotFrameworkToNetCompatibleSerializationBinder(),
                };
                serializer.MaxDepth = 32767;
                serializer.Converters.Add(new BcJsonConverter());
                _bcJsonSerializer = serializer;
            }
            return serializer;
        }

    }
    #endregion from .Net Framework

}
