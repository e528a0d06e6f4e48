/*
 * Implements the formatting dictionary over a Json.NET JObject: each Write method first removes
 * any existing property with that key and then adds a new one, and each Read method reads that
 * property back. Scalars are stored as plain JSON values and lists as arrays. Nested objects,
 * dictionaries and serializer-produced values are stored as wrapper objects with a "$type" marker
 * and a "$data" payload, which GetValueType uses to tell them apart. Nested dictionaries must be
 * JObjectFormattingDictionary instances, since their JObject is embedded directly, and the
 * wrappers created while reading share the same serializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
    internal class JObjectFormattingDictionary : IMutableFormattingDictionary
    {
        public JObjectFormattingDictionary(JObject jobject, JsonSerializer serializer)
        {
            JObject = jobject;
            this.serializer = serializer;
        }

        public JObject JObject { get; private set; }

        private readonly JsonSerializer serializer;

        public void WriteString(string key, string value)
        {
            // Clear comes first because JObject.Add throws when a property of the same name
            // exists; calling a Write method twice with one key therefore replaces the value.
            Clear(key);
            JObject.Add(new JProperty(key, new JValue(value)));
        }

        public void WriteBoolean(string key, bool value)
        {
            Clear(key);
            JObject.Add(new JProperty(key, new JValue(value)));
        }

        public void WriteDefaultSerializedObject(string key, object value)
        {
            Clear(key);

            // A null value leaves the key absent rather than writing a JSON null.
            if (value == null)
                return;

            // JTokenWriter collects the serializer's output as a token tree, so the data is
            // embedded as JSON rather than as an escaped string.
            JTokenWriter writer = new JTokenWriter();
            serializer.Serialize(writer, value);
            writer.Flush();



            JObject.Add(new JProperty(key, new JObject(new JProperty("$type", new JValue("defaultSerializedObject")),
                new JProperty("$data", writer.Token))));

            writer.Close();
        }

        public void WriteDictionary(string key, IReadOnlyDictionary<string, IFormattingDictionary> value)
        {
            Clear(key);

            JObject.Add(new JProperty(key, new JObject(new JProperty("$type", new JValue("dictionary")),
                new JProperty("$data", new JObject(value.Select(p => new JProperty(p.Key, ((JObjectFormattingDictionary)p.Value).JObject)))))));
        }

        public void WriteList(string key, IEnumerable<IFormattingDictionary> value)
        {
            Clear(key);

            JObject.Add(new JProperty(key, new JArray(value.Select(d => ((JObjectFormattingDictionary)d).JObject).ToArray())));
        }

        /// <summary>
        /// Reads the metadata key that JsonDotNetWriter.CreateFormattingDictionary sets on a root
        /// it creates.
        /// </summary>
        public string PackedTypeName => JObject["$packedType"].Value<string>();

        public string UnpackedTypeName => JObject["$unpackedType"].Value<string>();

        /// <summary>
        /// Lists every property, including metadata such as $packedType, $unpackedType and $parent
        /// when they are present.
        /// </summary>
        public IEnumerable<string> Keys => JObject.Properties().Select(p => p.Name);

        public FormattingDictionaryValueType GetValueType(string key)
        {
            JProperty value = JObject.Property(key);
            // Objects are told apart by their $type marker; a number, or an object whose marker is
            // none of the three, ends in the exception.
            if (value.Value.Type == JTokenType.Boolean)
            {
                return FormattingDictionaryValueType.Boolean;
            }
            else if (value.Value.Type == JTokenType.Object && ((JObject)value.Value)["$type"].Value<string>() == "defaultSerializedObject")
            {
                return FormattingDictionaryValueType.DefaultSerializedObject;
            }
            else if (value.Value.Type == JTokenType.Object && ((JObject)value.Value)["$type"].Value<string>() == "dictionary")
            {
                return FormattingDictionaryValueType.Dictionary;
            }
            else if (value.Value.Type == JTokenType.Object && ((JObject)value.Value)["$type"].Value<string>() == "object")
            {
                return FormattingDictionaryValueType.Object;
            }
            else if (value.Value.Type == JTokenType.String)
            {
                return FormattingDictionaryValueType.String;
            }
            else if (value.Value.Type == JTokenType.Array)
            {
                return FormattingDictionaryValueType.List;
            }
            else if (value.Value.Type == JTokenType.Null)
            {
                return FormattingDictionaryValueType.Null;
            }
            else
            {
                throw new System.NotImplementedException("Unrecognized JSON token.");
            }
        }

        public string ReadString(string key)
        {
            return JObject[key].Value<string>();
        }

        public bool ReadBoolean(string key)
        {
            return JObject[key].Value<bool>();
        }

        public object ReadDefaultSerializedObject(string key)
        {
            // The payload is turned back into text and deserialized as object, so with
            // JsonDotNetWriter's TypeNameHandling.All serializer its $type entries choose the
            // concrete type.
            string json = JObject[key].Value<JObject>()["$data"].ToString(Formatting.None);
            return serializer.Deserialize<object>(new JsonTextReader(new StringReader(json)));
        }

        public IEnumerable<IFormattingDictionary> ReadList(string key)
        {
            // Select is lazy, so each enumeration builds fresh wrappers over the same JObjects.
            return ((JArray)JObject[key]).Select(t => new JObjectFormattingDictionary((JObject)t, serializer)).Cast<IFormattingDictionary>();
        }

        public Dictionary<string, IFormattingDictionary> ReadDictionary(string key)
        {
            return JObject[key].Value<JObject>()["$data"].Value<JObject>().Properties().ToDictionary(p => p.Name, p => (IFormattingDictionary)new JObjectFormattingDictionary((JObject)p.Value, serializer));
        }

        private void Clear(string key)
        {
            JProperty value = JObject.Property(key);
            value?.Remove();
        }

        public void WriteParent(IFormattingDictionary parent)
        {
            // The parent's whole JObject is nested under $parent, which HasParent and ReadParent
            // look for.
            Clear("$parent");

            JObject.Add(new JProperty("$parent", ((JObjectFormattingDictionary)parent).JObject));
        }

        public bool HasParent => JObject.Property("$parent") != null;

        public IFormattingDictionary ReadParent()
        {
            return new JObjectFormattingDictionary((JObject)JObject["$parent"], serializer);
        }

        public void WriteObject(string key, IFormattingDictionary obj)
        {
            Clear(key);

            JObject.Add(new JProperty(key, new JObject(new JProperty("$type", new JValue("object")),
                new JProperty("$data", ((JObjectFormattingDictionary)obj).JObject))));
        }

        public IFormattingDictionary ReadObject(string key)
        {
            return new JObjectFormattingDictionary(JObject[key].Value<JObject>()["$data"].Value<JObject>(), serializer);
        }
    }
}
