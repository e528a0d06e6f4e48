using Newtonsoft.Json;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    /// <summary>
    /// If any of objects in the serialization tree is defined in Framework and implements ZalsaZoSerializable,
    /// version must be provided and has to match dictionary version, otherwise GetFromPreviousVersion will be called
    /// </summary>
    public class BcSerializer
    {
        /// <summary>
        /// Uses the shared converter-less serializer, so no version translation happens on this
        /// path.
        /// </summary>
        public static string Serialize( object obj )
        {
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);
            
            Serializer.Serialize( sw, obj );

            return sb.ToString();
        }

        /// <summary>
        /// The writers are flushed but not disposed, so the caller's stream stays open and the
        /// caller still owns it.
        /// </summary>
        public static void Serialize( object obj, Stream stream )
        {
            var sw = new StreamWriter( stream, Encoding.UTF8 );
            var jtw = new JsonTextWriter( sw );
            Serializer.Serialize( jtw, obj );
            sw.Flush();
            stream.Flush();
        }

        /// <summary>
        /// Use this method if objects in the serialization tree are defined in Framework
        /// and implement IDcSerializable.
        /// If some object has different version than it's DirectoryCache version from the dictionary
        /// ToPreviousVersion method of that object will be called
        /// </summary>
        public static string Serialize( object obj, Dictionary<string, int> typeVersions )
        {
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);

            // A fresh serializer per call, because DcJsonConverter holds TypeVersions and
            // blockedType state.
            var serializer = CreateDcSerializerWithConverter(typeVersions);
            
            serializer.Serialize( sw, obj );

            return sb.ToString();
        }

        /// <summary>
        /// Use this method if objects in the serialization tree are defined in Framework
        /// and implement IDcSerializable.
        /// If some object has different version than it's DirectoryCache version from the dictionary
        /// ToPreviousVersion method of that object will be called
        /// </summary>
        public static void Serialize( object obj, Dictionary<string, int> typeVersions, Stream stream )
        {
            var sw = new StreamWriter(stream, Encoding.UTF8);
            var jtw = new JsonTextWriter(sw);
            
            var serializer = CreateDcSerializerWithConverter(typeVersions);
            
            serializer.Serialize(jtw, obj);

            sw.Flush();
            stream.Flush();
        }

        /// <summary>
        /// The JSON goes into a CDATA section as the only child, matching what
        /// DeserializeFromXElement expects as the first node.
        /// </summary>
        public static XElement SerializeToXElement( object obj, string xElementName )
        {
            var json = Serialize(obj);

            return new XElement(xElementName, new XCData(json));
        }

        public static T Deserialize<T>( Stream stream )
        {
            // Disposing the StreamReader also closes the caller's stream.
            using ( var sr = new StreamReader(stream) )
            using ( var jtr = new JsonTextReader(sr) )
                return CreateBcSerializerWithConverter().Deserialize<T>(jtr);
        }

        public static T Deserialize<T>( string serialized )
        {
            var jtr = new JsonTextReader(new StringReader(serialized));

            return CreateBcSerializerWithConverter().Deserialize<T>(jtr);
        }

        /// <summary>
        /// Use this method to deserialize objects from previous archive version(1.5.2)
        /// </summary>
        public static T DeserializeArchive<T>( BcJObject jObject )
        {
            return CreateBcSerializerWithConverter().Deserialize<T>(jObject.CreateReader());
        }

        public static T DeserializeFromXElement<T>( XElement element )
        {
            // Only the first node is checked. Whitespace or text before the CDATA makes this
            // throw.
            var cdata = element.FirstNode as XCData;

            if ( cdata == null )
                throw new System.Exception("Unable to deserialize XElement to object. FirstNode is not XCData");

            return Deserialize<T>(cdata.Value);
        }

        /// <summary>
        /// Shared across calls and has no converters. TypeNameHandling.Auto writes "$type" only
        /// where the runtime type differs from the declared type. ReferenceLoopHandling.Serialize
        /// writes looping references instead of raising an error.
        /// </summary>
        static JsonSerializer Serializer { get; set; } = new JsonSerializer { TypeNameHandling = TypeNameHandling.Auto, ReferenceLoopHandling = ReferenceLoopHandling.Serialize };

        /// <summary>
        /// A new BcJsonConverter each time, since its blockedType is carried from ReadJson into the
        /// next CanConvert and must not be shared between calls.
        /// </summary>
        static JsonSerializer CreateBcSerializerWithConverter()
        {
            var serializer = new JsonSerializer
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };

            serializer.Converters.Add( new BcJsonConverter() );

            return serializer;
        }

        static JsonSerializer CreateDcSerializerWithConverter( Dictionary<string, int> typeVersions )
        {
            var serializer = new JsonSerializer
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };

            serializer.Converters.Add( new DcJsonConverter { TypeVersions = typeVersions } );

            return serializer;
        }
    }
}
