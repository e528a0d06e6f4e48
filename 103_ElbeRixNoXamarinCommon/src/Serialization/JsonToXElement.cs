using Newtonsoft.Json;
using System;
using System.Xml;
using System.Xml.Linq;
using ElbeRix.Flow.Common;

namespace ElbeRix.NoXamarinCommon.Serialization
{
    /// <summary>
    /// class is used to serialize and deserialize from json. 
    /// this class makes use of special <br/>
    /// newtonsoft serializer settings defined in the class JsonToXElement
    /// 
    /// </summary>
    public static class JsonToXElement
    {
        /// <summary>
        /// name of the root element
        /// </summary>
        public const string JSON_ROOT_ELEMENT = "DeserializeRootElementName";

        /// <summary>
        /// default serializer if you use the static class methodes
        /// </summary>
        static readonly JsonSerializer defaultSerializer =
            new JsonSerializer {
                TypeNameHandling = TypeNameHandling.Auto,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                SerializationBinder = new KnownTypesBinder(),
            };

        /// <summary>
        /// only resolves embedded type names of the application, generic collections and system value types
        /// </summary>
        private sealed class KnownTypesBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            /// <summary>
            /// Every $type name read from JSON passes through here. With TypeNameHandling.Auto
            /// these appear wherever the runtime type differs from the declared type. Any other
            /// type fails deserialization before it is created.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The base binder itself throws when the named type cannot be loaded.
                var type = base.BindToType(assemblyName, typeName);
                if (!IsAllowed(type))
                    throw new JsonSerializationException("Type is not allowed: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[] passes as a System value type.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Every generic argument must pass before the definition is checked. List<string>
                // passes; Dictionary<string, object> fails because object is neither a value type
                // nor string.
                if (type.IsGenericType)
                {
                    foreach (var arg in type.GetGenericArguments())
                        if (!IsAllowed(arg))
                            return false;
                    type = type.GetGenericTypeDefinition();
                }
                // Types in the global namespace get an empty namespace and are rejected.
                var ns = type.Namespace ?? string.Empty;
                // The prefix includes the dot, so a namespace such as ElbeRixOther does not match.
                // Case is ignored.
                return ns.Equals("ElbeRix", StringComparison.OrdinalIgnoreCase) || ns.StartsWith("ElbeRix.", StringComparison.OrdinalIgnoreCase)
                    || ns == "System.Collections.Generic"
                    || (ns == "System" && (type.IsValueType || type == typeof(string)));
            }
        }

        /// <summary>
        /// static method serialize the object to a XElement using the defaultSerializer
        /// </summary>
        /// <param name="serializedObject">object to serialize</param>
        /// <returns>XElement with the json string inside</returns>
        public static XElement ObjectToXElement(object serializedObject)
        {
            return ObjectToXElement(defaultSerializer, serializedObject);
        }

        /// <summary>
        /// deserialize XElement object to an object based on the defaultSerializer
        /// </summary>
        /// <typeparam name="T">defines the type of the object</typeparam>
        /// <param name="element">elemnet to serialize</param>
        /// <returns>deserialized object</returns>
        public static T XElementToObject<T>(XElement element)
        {
            return XElementToObject<T>(defaultSerializer, element);
        }


        /// <summary>
        /// serializeiere ein object to XElement with a given JsonSerializer
        /// </summary>
        /// <param name="serializer">JsonSerializer object</param>
        /// <param name="serializedObject">serialize this object</param>
        /// <returns>XElement with json string inside</returns>
        public static XElement ObjectToXElement(this JsonSerializer serializer, object serializedObject)
        {
            var json = serializer.Serialize(serializedObject);
            // The JSON is stored as CDATA so its characters are not escaped as XML text.
            // XElementToObject reads it back from the first node.
            return new XElement(JSON_ROOT_ELEMENT, new XCData(json));
        }

        /// <summary>
        /// tries to convert a XElement object to an object of the passed T type
        /// 
        /// we have two tipes of messaging
        /// 
        /// 1. we send a Element to the server, there we searilze the object and send back his serialized object
        /// in that case there is a CData Block with the json string insid
        /// 
        /// 2. the client send an object to the server via json, when the client on the way back requests the json object 
        /// is it serialized as an XElement from newtonsoft. We don't have any CData-Block
        /// 
        /// in both cases we have to deserialize, so the object passed to the method can handle both cases
        /// </summary>
        /// <typeparam name="T">type to cast XElement to</typeparam>
        /// <param name="serializer"></param>
        /// <param name="element">an XElement either with CData Seciton or proper serialized from json to json</param>
        /// <returns></returns>
        public static T XElementToObject<T>(this JsonSerializer serializer, XElement element)
        {
            //the Element contains a Cdata so it comes from
            //the Json Serialized object as Cdata
            if (element.FirstNode is XCData)
            {
                // Only the first node is read, so the whole JSON must be in one CDATA node.
                var xcdata = (XCData)element.FirstNode;
                return serializer.Deserialize<T>(xcdata.Value);
            }
            //the value comes from the server already serialized
            //so we have to reserialize it
            else
            {
                var doc = new XmlDocument();
                // The XElement is converted to XmlDocument because SerializeXmlNode takes an
                // XmlNode.
                doc.Load(element.CreateReader());
                // omitRootObject true drops the root element name. For example <R><A>1</A></R>
                // becomes {"A":"1"}, with text values as JSON strings.
                var json = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None, true);
                return serializer.Deserialize<T>(json);
            }
        }


    }
}
