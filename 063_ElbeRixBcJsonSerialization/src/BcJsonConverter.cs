/*
 * Reads and writes ZalsaZoSerializable objects by handing the property work back to the serializer
 * after blocking this converter for that type. Stored JSON whose version differs from the current
 * class goes to the class's migration method.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.BcJsonSerialization
{
	public class BcJsonConverter<T> : JsonConverter where T : ZalsaZoSerializable
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			BcContractResolver resolver = serializer.ContractResolver as BcContractResolver;
			if (resolver != null)
			{
				// Without this block, the nested Serialize call would pick this converter again
				// and recurse.
				resolver.BlockConverterForType(value.GetType());
			}
			serializer.Serialize(writer, value);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var value = JToken.Load(reader);
			if (value.Type == JTokenType.Null)
			{
				return null;
			}
			if (value.Type != JTokenType.Object)
			{
				throw new InvalidOperationException($"Json: expected {objectType}, got {value.Type}");
			}
			var jobject = (JObject) value;

			// For an interface or abstract T, the concrete type comes from the stored assembly and
			// type names.
			var originalType = typeof(T).IsInterface || typeof(T).IsAbstract
				? Assembly.Load(jobject.BcAssembly()).GetType(jobject.BcType()) 
				: typeof(T);
			if (originalType != null && !typeof(T).IsAssignableFrom(originalType))
			{
				throw new InvalidOperationException($"Json: expected {objectType}, got {originalType}");
			}

			var originalInstance = (T)Activator.CreateInstance(originalType);
			// A missing BcVersion reads as 1, so when a new instance reports version 2, such data
			// goes to GetFromPreviousVersion.
			if (jobject.BcVersion() == originalInstance.Version)
			{
				var resolver = serializer.ContractResolver as BcContractResolver;
				if (resolver != null)
				{
					resolver.BlockConverterForType(originalType);
				}
				return serializer.Deserialize(jobject.CreateReader(), originalType);
			}

			return originalInstance.GetFromPreviousVersion(jobject);
		}
	}
}
