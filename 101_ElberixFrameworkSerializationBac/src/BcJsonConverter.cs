using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public class BcJsonConverter : JsonConverter
    {
        private Type blockedType;
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            // CanConvert is called a lot, better have a fast check if not a interface implementing type first
            if (objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(ZalsaZoSerializable)))
                return false;

            // This could potentially cause ReadJson to be called twice on the same object unless this 
            // blockade is in place. The case arises when deserializing into a interface/abstract type:
            // This blocks the main serializer to call recursively at Serialize(jObject.CreateReader(), type) since
            // it is the exact same type and would therefore trigger a feedback loop within this converter
            // if it deserializes to a interface/abstract of the manually serialized object
            if (objectType == blockedType)
            {
                blockedType = null;
                return false;
            }

            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.ReadFrom(reader);

            if (token.Type == JTokenType.Null)
                return null;

            if (token.Type != JTokenType.Object)
                throw new InvalidOperationException($"Json: expected {objectType}, got {token.Type}");

            var jObject = (JObject)token;

            var deserializationType = (objectType.GetTypeInfo().IsAbstract || objectType.GetTypeInfo().IsInterface)
                ? GetAbstractOrInterfaceType(jObject)
                : objectType;

            if (!objectType.IsAssignableFrom(deserializationType))
                throw new InvalidOperationException($"Json: type {deserializationType} is not compatible with {objectType}");

            var obj = (ZalsaZoSerializable) Activator.CreateInstance(deserializationType);

            if (jObject.BcVersion() != obj.Version)
                return obj.GetFromPreviousVersion(new BcJObject(jObject));

            // CanConvert will protect against an endless loop between JsonConvert.DeserializeObject() and this class...
            blockedType = deserializationType;
            return serializer.Deserialize(jObject.CreateReader(), deserializationType);
        }

        private static Type GetAbstractOrInterfaceType(JObject jObject)
        {
            var type = jObject.BcType();
            var assembly = jObject.BcAssembly();

            if (type == null)
                throw new NotSupportedException("Empty BcTypeFullName");

            if (assembly == null)
                throw new NotSupportedException("Empty BcAssemblyName");

            return Assembly.Load(new AssemblyName { Name = assembly }).GetType(type);
    
        }
    }
}
