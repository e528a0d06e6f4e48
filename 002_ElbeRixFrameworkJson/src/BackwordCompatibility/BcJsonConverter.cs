/*
 * Reads JSON into types that implement ZalsaZoSerializable and lets older payloads upgrade
 * themselves. ReadJson picks the concrete type: the requested one, or for abstract and interface
 * targets the one named by the BcTypeFullName and BcAssemblyName properties. It then builds a
 * fresh instance and compares its Version with the payload's BcVersion. On a mismatch the instance
 * rebuilds itself from the raw object. On a match the type goes into blockedType, so the nested
 * Deserialize call sees CanConvert return false once and uses default handling instead of
 * re-entering this converter.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility {
    public class BcJsonConverter : JsonConverter {

        /// <summary>
        /// Kept per thread so that one shared converter instance can block a type on one thread
        /// without another thread's CanConvert query using up that block.
        /// </summary>
        private readonly ThreadLocal<Type> blockedType = new ThreadLocal<Type>();

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {

            if (objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(ZalsaZoSerializable)))
            {
                return false;
            }
            if (objectType != this.blockedType.Value)
            {
                return true;
            }
            // The block is single-use: clearing it here means only the one nested lookup skips the
            // converter, and later occurrences of the type are handled by it again.
            this.blockedType.Value = null;
            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jToken = JToken.ReadFrom(reader);
            if (jToken.Type == JTokenType.Null)
            {
                return null;
            }
            if (jToken.Type != JTokenType.Object)
            {
                throw new InvalidOperationException($"Json: expected {objectType}, got {jToken.Type}");
            }
            JObject jObject = (JObject) jToken;
            var deserializationType = (objectType.GetTypeInfo().IsAbstract || objectType.GetTypeInfo().IsInterface)
                ? GetAbstractOrInterfaceType(jObject)
                : objectType;
            if (deserializationType == null
                || !objectType.GetTypeInfo().IsAssignableFrom(deserializationType.GetTypeInfo())
                || !typeof(ZalsaZoSerializable).GetTypeInfo().IsAssignableFrom(deserializationType.GetTypeInfo()))
            {
                throw new InvalidOperationException($"Json: type {deserializationType} is not compatible with {objectType}");
            }
            var obj = (ZalsaZoSerializable) Activator.CreateInstance(deserializationType);
            // BcVersion counts as 1 when absent, so a payload without it, read into a type whose
            // new instance reports Version 2, goes to GetFromPreviousVersion.
            int bcVersion = jObject.BcVersion();
            if (bcVersion != obj.Version)
            {
                return obj.GetFromPreviousVersion(new BcJObject(jObject));
            }
            this.blockedType.Value = deserializationType;
            return serializer.Deserialize(jObject.CreateReader(), deserializationType);
        }

        private static Type GetAbstractOrInterfaceType(JObject jObject)
        {
            string bcType = jObject.BcType();
            string bcAssembly = jObject.BcAssembly();
            if (bcType == null)
            {
                throw new NotSupportedException("Empty BcTypeFullName");
            }
            if (bcAssembly == null)
            {
                throw new NotSupportedException("Empty BcAssemblyName");
            }
            // Loads the assembly by simple name only; an unknown type name yields null, which
            // ReadJson then rejects as incompatible.
            return System.Reflection.Assembly.Load(new AssemblyName { Name = bcAssembly }).GetType(bcType);
        }

    }
}
