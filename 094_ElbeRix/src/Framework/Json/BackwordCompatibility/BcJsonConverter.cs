/*
 * Deserializes JSON objects into types implementing ZalsaZoSerializable and upgrades data written
 * by other versions of those types; writing is left to the serializer. ReadJson picks the concrete
 * type, either the requested one or the one named in the object's own type and assembly fields. If
 * the stored version matches the instance's Version, the serializer deserializes normally.
 * Otherwise the instance's GetFromPreviousVersion builds the result.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Framework.Json.BackwordCompatibility
{
    public class BcJsonConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert( Type objectType )
        {
            // Types that do not implement ZalsaZoSerializable are left to other converters.
            if ( objectType.GetTypeInfo().ImplementedInterfaces.All(i => i != typeof(ZalsaZoSerializable)) )
                return false;

            //Workaround to not serialize same type twice
            if ( objectType == blockedType )
            {
                // Clearing the field makes the block one-shot, so only the next check for that
                // type is declined.
                blockedType = null;
                return false;
            }

            return true;
        }

        public override void WriteJson( JsonWriter writer, object value, JsonSerializer serializer )
        {
            throw new NotSupportedException();
        }

        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
        {
            var jToken = JToken.ReadFrom(reader);

            if ( jToken.Type == JTokenType.Null )
                return null;

            if ( jToken.Type != JTokenType.Object )
                throw new InvalidOperationException(string.Format("Json: expected {0}, got {1}", objectType, jToken.Type));

            var jObject = (JObject)jToken;

            //In some cases (List of Assigment, Dictionary), the objectType can be an interface
            Type type = ( !objectType.GetTypeInfo().IsAbstract && !objectType.GetTypeInfo().IsInterface ) 
                ? objectType
                : GetAbstractOrInterfaceType(jObject);

            if ( !objectType.GetTypeInfo().IsAssignableFrom(type) )
                throw new InvalidOperationException(string.Format("Json: type {0} is not compatible with {1}", type, objectType));

            // The type needs a parameterless constructor.
            var instance = (ZalsaZoSerializable)Activator.CreateInstance(type);

            if ( jObject.BcVersion() == instance.Version )
            {
                // Set just before the nested Deserialize so its CanConvert check skips this
                // converter once instead of recursing.
                blockedType = type;
                return serializer.Deserialize(jObject.CreateReader(), type);
            }

            // Any version mismatch, older or newer, goes through migration.
            return instance.GetFromPreviousVersion( new BcJObject(jObject) );
        }

        private static Type GetAbstractOrInterfaceType( JObject jObject )
        {
            var jTypeFullName = jObject.BcType();

            var assemblyName = jObject.BcAssembly();

            if (jTypeFullName == null)
                throw new NotSupportedException("Empty BcTypeFullName");

			if (assemblyName == null)
				throw new NotSupportedException("Empty BcAssemblyName");

			// The assembly is loaded by simple name only.
			var assembly = Assembly.Load( new AssemblyName { Name = assemblyName } );

			return assembly.GetType(jTypeFullName);
		}

        /// <summary>
        /// Shared by ReadJson and CanConvert.
        /// </summary>
        private Type blockedType;
    }
}
