/*
 * Builds, writes and reads formatting dictionaries backed by a Newtonsoft JObject, and also
 * serializes typed objects directly. A new dictionary starts as an object holding only
 * "$unpackedType" and "$packedType". Write and WriteStream first rewrite every nested "$type"
 * string with NormalizeFrameworkTypes and then emit text. Read loads the text into a JObject and
 * wraps it again. Write and WriteStream cast their argument, so they accept only
 * JObjectFormattingDictionary instances.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
	public class JsonDotNetWriter : Writer
	{
		private JsonSerializer objectSerializer;
		private JsonSerializer fastSerializer;

		public JsonDotNetWriter()
		{
			objectSerializer = new JsonSerializer();
			// With TypeNameHandling.All, Newtonsoft writes a "$type" property for objects and
			// collections and uses it again when reading, so the names these serializers produce
			// are what NormalizeFrameworkTypes later rewrites.
			objectSerializer.TypeNameHandling = TypeNameHandling.All;
			fastSerializer = new JsonSerializer();
			fastSerializer.TypeNameHandling = TypeNameHandling.All;
		}

		public override IMutableFormattingDictionary CreateFormattingDictionary(string unpackedTypeName, string packedTypeName)
		{
			var result = new JObjectFormattingDictionary(new JObject(
				new JProperty("$unpackedType", unpackedTypeName),
				new JProperty("$packedType", packedTypeName)), objectSerializer);

			return result;
		}

		public override string Write(IFormattingDictionary dictionary)
		{
			var jObjectFormattingDictionary = (JObjectFormattingDictionary)dictionary;
			NormalizeFrameworkTypes(jObjectFormattingDictionary.JObject);
			var result = jObjectFormattingDictionary.JObject.ToString();

			return result;
		}

		public override void WriteStream(IFormattingDictionary dictionary, TextWriter writer)
		{
			var jObjectFormattingDictionary = (JObjectFormattingDictionary)dictionary;
			NormalizeFrameworkTypes(jObjectFormattingDictionary.JObject);
			// Disposing the JsonTextWriter also closes the caller's TextWriter, because
			// Newtonsoft's CloseOutput defaults to true.
			using (var jsonTextWriter = new JsonTextWriter(writer))
			{
				jObjectFormattingDictionary.JObject.WriteTo(jsonTextWriter);
			}
		}

		public override IFormattingDictionary Read(TextReader textReader)
		{
			// Disposing the JsonTextReader likewise closes the passed TextReader, because
			// CloseInput defaults to true.
			using(var reader = new JsonTextReader(textReader))
			{
				var jObject = JObject.Load(reader);
				var result = new JObjectFormattingDictionary(jObject, objectSerializer);

				return result;
			}
		}

		private void NormalizeFrameworkTypes(JObject root)
		{
			// The matches are copied with ToArray before the loop, so replacing values does not
			// alter the tree while Descendants is still enumerating it.
			var prefixedTypes = root
				.Descendants()
				.OfType<JProperty>()
				.Where(p => p.Name == "$type")
				.ToArray();

			// Each " System." assembly reference is replaced up to the next (, ", ] or ). For
			// example, "Foo.Bar, System.Private.CoreLib" becomes "Foo.Bar, mscorlib", and closing
			// generic brackets are kept.
			var regex = new Regex(@"(?!,) System\.([^(\""\])]*)");
			foreach (var type in prefixedTypes)
			{
				var value = type.Value.Value<string>();
				value = regex.Replace(value, " mscorlib");
				type.Value.Replace(new JValue(value));
			}
		}

		public override T FastRead<T>(TextReader reader)
		{
			// The JSON's "$type" decides which type is created, and the cast to T then checks that
			// result against the caller's type.
			var result = (T)fastSerializer.Deserialize(reader, typeof(T));
			return result;
		}

		public override void FastWrite<T>(T obj, TextWriter writer)
		{
			fastSerializer.Serialize(writer, obj);
		}
	}
}
