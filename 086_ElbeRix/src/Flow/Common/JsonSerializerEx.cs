/*
 * Adds extension methods that let a Json.NET serializer write a value into a string, or read a
 * typed or runtime-typed value back from a string, through in-memory string writers and readers.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Common
{
	public static class JsonSerializerEx
	{
		public static string Serialize<T>(this JsonSerializer serializer, T value)
		{
			StringBuilder sb = new StringBuilder();
			serializer.Serialize(new StringWriter(sb), value);
			return sb.ToString();
		}

		public static T Deserialize<T>(this JsonSerializer serializer, String value)
		{
			return serializer.Deserialize<T>(new JsonTextReader(new StringReader(value)));
		}

		public static object Deserialize(this JsonSerializer serializer, String value, Type type)
		{
			return serializer.Deserialize(new JsonTextReader(new StringReader(value)), type);
		}
	}
}
